using System;
using System.Windows.Forms;
using VAEM.Controls;
using VAEM.Source;

namespace VAEM.Objects
{
    /// <summary>
    /// One valve of the device with its row on the control page. The active state mirrors the
    /// device's connected-valves bit; the status tells the row which icon to show.
    /// </summary>
    class Valve
    {
        public readonly int STATUS_OK = 0;
        public readonly int STATUS_ERR = 1;

        public byte ID { get; }
        public CValve cValve { get; }

        private bool active = false;
        private int status = 0;

        public Valve(byte id)
        {
            ID = id;
            cValve = new CValve(this);
        }

        /// <summary>
        /// Reads the active state from the device and shows it with status OK.
        /// </summary>
        public void Init()
        {
            active = ActionEvents.IsActive(ID);
            status = STATUS_OK;
            OnRow(cValve.Check);
        }

        /// <summary>
        /// Disconnected: inactive, the row cleared and the icon offline.
        /// </summary>
        public void Reset()
        {
            active = false;
            status = STATUS_OK;
            OnRow(() =>
            {
                cValve.Reset();
                cValve.SetStatus();
            });
        }

        public bool IsActive()
        {
            return active;
        }

        /// <summary>
        /// Called from the row's check box; writes the connected-valves bit to the device.
        /// </summary>
        public void SetActive(bool active)
        {
            this.active = active;
            ActionEvents.ActivateValve(active, ID);
            cValve.SetStatus();
        }

        public int GetStatus()
        {
            return status;
        }

        /// <summary>
        /// May be called from the status word thread; the icon changes on the UI thread.
        /// </summary>
        public void SetStatus(int status)
        {
            this.status = status;
            OnRow(cValve.SetStatus);
        }

        private void OnRow(Action action)
        {
            if (cValve.InvokeRequired)
            {
                cValve.Invoke((MethodInvoker)(() => action()));
            }
            else
            {
                action();
            }
        }
    }
}
