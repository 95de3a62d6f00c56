/*
 * Holds one string property whose value is read and written through the inherited GetProperty and
 * SetProperty helpers.
 */
using System.Linq.Expressions;
using ObservableModels;

namespace DataModels
{
    internal class AgencyDataModel : ObservableBase
    {
        public string AgencyData
        {
            get { return GetProperty(() => AgencyData); }
            set { SetProperty(() => AgencyData, value); }
        }
    }
}
