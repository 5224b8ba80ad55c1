/*
 * Starts the program on an STA thread and runs the MainUi window until it closes.
 */
using System;
using System.Windows.Forms;

namespace DortaRix{
    /// <summary>
    /// 程序入口
    /// </summary>
    public static class Program{
        [STAThread]
        public static void Main(){
            Application.Run(new MainUi());
        }
    }
}
