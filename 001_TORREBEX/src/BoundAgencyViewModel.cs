/*
 * Holds one bindable string, AgencyData, whose getter and setter pass all storage to
 * ObservableBase's GetProperty and SetProperty, naming the property by a lambda.
 */
#region


#endregion

internal class BoundAgencyViewModel : ObservableModels.ObservableBase
{
    #region Property

    /// <summary> 機構資料</summary>
    public string AgencyData
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return this.GetProperty(() => AgencyData); }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set { this.SetProperty(() => AgencyData, value); }
    }

    #endregion
}
