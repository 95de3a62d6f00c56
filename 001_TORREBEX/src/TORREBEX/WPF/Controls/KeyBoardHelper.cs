/*
 * Starts or stops the on-screen touch keyboard process. ShowInputPanel checks two fixed paths in
 * order and starts the first that exists, doing nothing if neither does; HideInputPanel kills
 * every running process named TabTip.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace TORREBEX.WPF.Controls
{
    public class KeyBoardHelper
    {
        [DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = CharSet.Auto, SetLastError = true)]
        static extern IntPtr FindWindow(string strClassName, string strWindowName);    

        [DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool PostMessage(IntPtr hWnd, int msg, uint wParam, uint lParam);


        public static void ShowInputPanel()
        {
            string path1 = @"c:\Program Files\Common Files\microsoft shared\ink\TabTip.exe";
            string path2 = @"a:\Program Files\Common Files\microsoft shared\ink\TabTip.exe";

            if (File.Exists(path1))
            {
                Process.Start(path1);
            }
            else if (File.Exists(path2))
            {
                Process.Start(path2);
            }
        }

        public static void HideInputPanel()
        {
            // Matching by process name kills each TabTip instance, including any this class did
            // not start.
            Process[] inputs = Process.GetProcesses();

            foreach (Process p in inputs)
            {
                if (p.ProcessName == "TabTip")
                    p.Kill();
            }
        }       
    }
}
