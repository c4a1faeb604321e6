/*
 * Slides a borderline notification form up from below the bottom-right corner of the primary
 * screen, optionally holds it there, then slides it back down and closes it. The caller supplies
 * the form and the step size in pixels, and optionally a wait, through a constructor or the
 * properties, and then calls showNotify. All movement runs on the calling thread using blocking
 * sleeps, so the call returns only after the animation ends. Errors are logged rather than thrown.
 */
using System;
using System.Windows.Forms;
using Draberix.Log_Events;
using Draberix.Functions;

namespace Draberix.Notify
{
    public class Notify
    {
        private Form _ObjectForm;
        private int _SpeedyToShow;
        private int _SecondsToWait;

        public Form ObjectForm
        {
            get { return _ObjectForm; }
            set { _ObjectForm = value; }
        }

        public int SpeedyToShow
        {
            get { return _SpeedyToShow; }
            set { _SpeedyToShow = value; }
        }

        public int SecondsToWait
        {
            get { return _SecondsToWait; }
            set { _SecondsToWait = value; }

        }

        /// <summary>
        /// Leaves SpeedyToShow at 0 and ObjectForm null, so showNotify does nothing until the
        /// properties are set.
        /// </summary>
        public Notify() { }

        public Notify(Form aFormObject, int aSpeedyToShow)
        {
            _ObjectForm = aFormObject;
            _SpeedyToShow = aSpeedyToShow;
            // A zero wait leaves the form open at its raised position; it is never slid back,
            // closed or disposed by this class.
            _SecondsToWait = 0;
        }

        public Notify(Form aFormObject, int aSpeedyToShow, int aSecondsToWait)
        {
            _ObjectForm = aFormObject;
            _SpeedyToShow = aSpeedyToShow;
            _SecondsToWait = aSecondsToWait;
        }

        public void showNotify()
        {
            exibirNotificacao();
        }

        private void exibirNotificacao()
        {
            // A speed of zero or less would keep the loops from advancing, so the method returns
            // before touching the form.
            if (_SpeedyToShow <= 0 || _SecondsToWait < 0)
            {
                return;
            }

            try
            {
                Screen mScreen = Screen.PrimaryScreen;
                // The form is placed 20 pixels in from the right edge and well below the screen's
                // bottom, so it starts out of view when shown.
                System.Drawing.Point mPoint = new System.Drawing.Point(mScreen.Bounds.Width - (_ObjectForm.Width + 20), mScreen.Bounds.Height + (_ObjectForm.Height + 130));

                _ObjectForm.Location = mPoint;
                _ObjectForm.Show();

                int mTop = mScreen.Bounds.Height + (_ObjectForm.Height + 30), mBottom = mScreen.Bounds.Height - (_ObjectForm.Height + 30);

                // Moves upward by SpeedyToShow pixels per step, repainted and held a millisecond at
                // each one; with a 200-pixel form on a 1080 screen, speed 10 goes from 1310 down to
                // just above 850.
                for (int i = mTop; i > mBottom; i -= _SpeedyToShow)
                {
                    mPoint = new System.Drawing.Point(mScreen.Bounds.Width - (_ObjectForm.Width + 20), i);
                    _ObjectForm.Location = mPoint;
                    _ObjectForm.Refresh();
                    System.Threading.Thread.Sleep(1);
                }

                if (_SecondsToWait > 0)
                {
                    Utils.Sleep(_SecondsToWait);

                    // Retraces the same path downward, at the same step size, until it reaches
                    // mTop, which is off screen again.
                    for (int i = mBottom; i < mTop; i += _SpeedyToShow)
                    {
                        mPoint = new System.Drawing.Point(mScreen.Bounds.Width - (_ObjectForm.Width + 20), i);
                        _ObjectForm.Location = mPoint;
                        _ObjectForm.Refresh();
                        System.Threading.Thread.Sleep(1);
                    }

                    _ObjectForm.Close();
                    // Once disposed, the form cannot be shown again, so a new form must be
                    // assigned before the next call.
                    _ObjectForm.Dispose();
                }
            }
            catch (Exception er)
            {
                // Any failure, including a null ObjectForm, is saved to the event log together
                // with the exception text.
                Log_Events.LogEvents mLogEvents = new LogEvents();
                mLogEvents.Save("Erro ao exibir a notificação!" + er);
            }
        }
    }
}
