/*
 * Holds a date, foreground and background brushes, and a checked flag as plain settable properties
 * with no logic.
 */
using System;
using System.Windows.Media;

namespace TORREBEX.WPF.Controls
{
    public class CaledarDayButtonModel
    {
        #region Properties

        public DateTime Date { get; set; }

        public Brush Foreground { get; set; }

        public Brush Background { get; set; }

        public bool IsChecked { get; set; }

        #endregion
    }
}
