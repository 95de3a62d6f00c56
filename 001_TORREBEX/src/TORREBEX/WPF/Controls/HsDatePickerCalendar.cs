/*
 * Turns a DatePicker into a year-only picker through the attached IsYear property. Setting it
 * queues the hookup of the picker's CalendarOpened and CalendarClosed events at Loaded dispatcher
 * priority, or their removal when set to false. When the drop-down opens, its Calendar is switched
 * to decade view and watched for display-mode changes. Picking a year moves the calendar to year
 * view, which is caught to select January 1 of that year and close the drop-down. On close, the
 * calendar's selection is copied to the picker and the mode watcher is detached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace TORREBEX.WPF.Controls
{
    public class HsDatePickerCalendar
    {

        #region Show Year only DatePicker

        public static readonly DependencyProperty IsYearProperty =
           DependencyProperty.RegisterAttached(
              "IsYear",
              typeof(bool),
              typeof(HsDatePickerCalendar),
              new PropertyMetadata(new PropertyChangedCallback
                  (OnIsYearChanged)));

        public static bool GetIsYear(DependencyObject dobj)
        {
            return (bool)dobj.GetValue(IsYearProperty);
        }

        public static void SetIsYear(DependencyObject dobj, bool value)
        {
            dobj.SetValue(IsYearProperty, value);
        }

        private static void OnIsYearChanged
             (DependencyObject obj,
              DependencyPropertyChangedEventArgs e)
        {
            // The cast throws if the property is attached to anything other than a DatePicker.
            DatePicker picker = (DatePicker)obj;
            // The wiring is deferred through the application dispatcher at Loaded priority, so it
            // runs after higher-priority work, such as layout, that is already queued.
            Application.Current.Dispatcher.BeginInvoke
              (DispatcherPriority.Loaded,
               new Action<DatePicker,
                           DependencyPropertyChangedEventArgs>
                  (CheckIsYear), picker, e);
        }

        private static void CheckIsYear
               (DatePicker picker,
                DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == e.OldValue)
                return;

            // True subscribes the two drop-down handlers; false unsubscribes them, which does
            // nothing if they were never added.
            if ((bool)e.NewValue)
            {
                picker.CalendarOpened += DatePicker_CalendarOpened;
                picker.CalendarClosed += DatePicker_CalendarClosed;
            }
            else
            {
                picker.CalendarOpened -=
                      DatePicker_CalendarOpened;
                picker.CalendarClosed -=
                      DatePicker_CalendarClosed;
            }
        }

        private static void DatePicker_CalendarOpened
                  (object sender, RoutedEventArgs e)
        {
            Calendar cal = GetDatePickerCalendar(sender);
            // Decade view lists years, so the user's first click chooses a year rather than a day.
            cal.DisplayMode = CalendarMode.Decade;
            cal.DisplayModeChanged += Calendar_DisplayModeChanged;
        }

        private static void DatePicker_CalendarClosed
                  (object sender, RoutedEventArgs e)
        {
            DatePicker due = (DatePicker)sender;
            Calendar cal = GetDatePickerCalendar(sender);
            // The year chosen in Calendar_DisplayModeChanged lives on the popup's calendar and is
            // copied to the picker here.
            due.SelectedDate = cal.SelectedDate;

            // Removed on every close to pair with the subscription made on every open; without
            // this, handlers would pile up across repeated opens.
            cal.DisplayModeChanged -=
                  Calendar_DisplayModeChanged;
        }

        private static void Calendar_DisplayModeChanged
                  (object sender, CalendarModeChangedEventArgs e)
        {
            Calendar cal = (Calendar)sender;

            // Clicking a year in decade view switches the calendar to Year mode; every other mode,
            // including the initial Decade set on open, is ignored.
            if (cal.DisplayMode != CalendarMode.Year)
                return;

            cal.SelectedDate = GetSelectedDate(cal.DisplayDate);
            DatePicker owner = GetParent(cal);
            owner.IsDropDownOpen = false;
        }

        private static Calendar GetDatePickerCalendar(object sender)
        {
            DatePicker owner = (DatePicker)sender;

            // The calendar is found through the template part named PART_Popup, whose Child is
            // cast to Calendar. A template without that part, or with another child type, fails
            // here.
            Popup PART_Popup =
                  (Popup)owner.Template.FindName
                      ("PART_Popup", owner);
            return (Calendar)PART_Popup.Child;
        }

        private static DatePicker GetParent(FrameworkElement el)
        {
            // Walks up the logical parents until it meets an element named PART_Root, then returns
            // that element's templated parent as the owning DatePicker.
            FrameworkElement parent = (FrameworkElement)el.Parent;
            if (parent.Name == "PART_Root")
                return (DatePicker)parent.TemplatedParent;

            return GetParent(parent);
        }

        private static DateTime? GetSelectedDate
                      (DateTime? displayDate)
        {
            if (!displayDate.HasValue)
                return null;

            // Keeps only the year: a display date in any month of year N becomes January 1 of year
            // N.
            return new DateTime(displayDate.Value.Year, 1, 1);
        }

        #endregion

    }
}
