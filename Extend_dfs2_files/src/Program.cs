/*
 * Enables visual styles, then runs FormExtend_dfs2_files_2012 as the main window until it closes.
 */
using System;
using System.Windows.Forms;

namespace EvnoMex
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new FormExtend_dfs2_files_2012());
        }
    }
}
