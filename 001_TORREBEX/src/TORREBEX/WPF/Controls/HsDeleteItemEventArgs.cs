using System.Windows;


namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 删除项事件的处理方法
    /// </summary>
    public delegate void HsDeleteItemEventHandle(object sender, HsDeleteItemEventArgs e);

    /// <summary>
    /// Specialized delete event arguments.
    /// </summary>
    /// <remarks>
    /// The <see cref="HsDeleteItemEventArgs"/> class represents a specialized delete event argument
    /// that is raised when a user clicks to remove a key and value pair in supporting controls.
    /// </remarks>
    /// <seealso cref="HsOptionsCollection"/>
    public class HsDeleteItemEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Gets or sets the object data bound object for the key value pair.
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// Gets or sets the key for the key value pair.
        /// </summary>
        public string Key { get; set; }
    }
}
