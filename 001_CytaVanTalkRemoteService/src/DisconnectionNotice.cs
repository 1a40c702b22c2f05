/*
 * Shows a modal warning that the remote service is unavailable, limited to one dialog per second
 * through a shared timestamp.
 */
using System;
using System.Windows.Forms;

namespace CytaVan.Talk.RemoteService
{
    internal static class DisconnectionNotice
    {
        private static DateTime previousDateTime = DateTime.MinValue;

        public static void Notify()
        {
            var dt = DateTime.Now;
            // The stamp is taken after the dialog closes, so the second is counted from dismissal;
            // MinValue lets the first call show.
            if (dt - previousDateTime >= TimeSpan.FromSeconds(1))
            {
                MessageBox.Show("リモートサービスが利用可能な状態ではありません。 \r\n\r\nCytaVan Creative Studioが起動していない場合は起動してください。", "CytaVan Creative Studio", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                previousDateTime = DateTime.Now;
            }
        }
    }
}
