/*
 * Runs the notification form through Notify on the test thread, then checks its timing, where it
 * came to rest and that it was disposed. A WinForms timer samples the form's top edge while it is
 * visible, and its last sample is taken as the final position.
 */
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Draberix.Notify;
using Xunit;

namespace MVSellerDesk.Tests
{
    public class NotifyTests
    {
        [Fact]
        public void DeslizaNoCantoEFecha()
        {
            frmNotify frm = new frmNotify();
            frm.lblTextNotify.Text = "Você recebeu novos pedidos.";
            int y = 0;
            Timer t = new Timer { Interval = 300 };
            // System.Windows.Forms.Timer ticks on the message loop, so samples are taken only
            // while showNotify pumps messages as it blocks.
            t.Tick += (s, e) => { if (frm.Visible) y = frm.Top; };
            t.Start();
            Stopwatch sw = Stopwatch.StartNew();
            new Notify(frm, 1, 2).showNotify();
            t.Stop();
            Rectangle tela = Screen.PrimaryScreen.Bounds;
            Assert.True(sw.ElapsedMilliseconds >= 2000);
            // Worked example: a 1080-pixel screen and a 100-pixel form give an expected top of
            // 1080 - 130 + 1 = 951.
            Assert.Equal(tela.Height - (frm.Height + 30) + 1, y);
            Assert.Equal(tela.Width - (frm.Width + 20), frm.Left);
            Assert.True(frm.IsDisposed);
        }

        [Fact]
        public void VelocidadeZeroNaoMostra()
        {
            frmNotify frm = new frmNotify();
            new Notify(frm, 0, 1).showNotify();
            Assert.False(frm.Visible);
            Assert.False(frm.IsDisposed);
        }
    }
}
