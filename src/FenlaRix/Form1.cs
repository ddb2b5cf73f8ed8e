/*
 * Lets the user pick a serial port, connect up to two motors on different ports, enable them, and
 * run a timed sync test that steps both motors together. The two motor fields and the sync timer
 * are the state the handlers share. Connect fills the motor slots in order, and Enable and
 * SyncTest do nothing but show a message until both slots are set. Disconnect stops the timer
 * before it closes and clears the slots. The port list is filled when the form loads and refilled
 * by Reload, and Connect uses whichever entry is selected.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Timers;

namespace FenlaRix
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Connect fills the two motor slots in order, first this one and then the next. Disconnect
        /// sets a slot back to null only when that motor's port is still open.
        /// </summary>
        public SolreraMotor_USB targetMotor1;
        public SolreraMotor_USB targetMotor2;
        // The timer of the last sync test; Disconnect stops it.
        private System.Timers.Timer syncTimer;
        public Form1()
        {
            InitializeComponent();
            // Debug output is also copied to the console, where the sync test writes its progress
            // lines.
            Debug.Listeners.Add(new TextWriterTraceListener(Console.Out));
        }

        private void ConnectionButton_Click(object sender, System.EventArgs e)
        {
            if (ComboBox1.SelectedItem == null)
            {
                return;
            }
            string portName = ComboBox1.SelectedItem.ToString();
            // The first successful click fills slot one. A later click fills slot two only if it
            // picks a different port name. Once both slots are set, or the same port is picked
            // again, the click does nothing.
            if (targetMotor1 == null)
            {
                try
                {
                    // Exceptions from the constructor, such as from a port name the SerialPort
                    // setter rejects, land in the catch below. Open catches its own failures and
                    // returns false instead of throwing.
                    var motor = new SolreraMotor_USB(portName);
                    // Only a motor whose port opened is stored and listed.
                    if (motor.Open())
                    {
                        targetMotor1 = motor;
                        listBox1.Items.Add(targetMotor1);
                    }
                }
                catch(Exception exception)
                {
                    MessageBox.Show(exception.Message);
                }
            }
            else if (targetMotor2 == null && (targetMotor1.serialPort.PortName != portName))
            {
                try
                {
                    var motor = new SolreraMotor_USB(portName);
                    if (motor.Open())
                    {
                        targetMotor2 = motor;
                        listBox1.Items.Add(targetMotor2);
                    }
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message);
                }
            }
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            Update_PortNames();
        }

        private void reloadButton_Click(object sender, EventArgs e)
        {
            Update_PortNames();
        }

        void Update_PortNames()
        {
            string[] ports = System.IO.Ports.SerialPort.GetPortNames();
            // Clearing the items also clears the current selection, so a stale port name can't
            // stay selected after a reload.
            this.ComboBox1.Items.Clear() ;
            foreach(string port in ports) {
                this.ComboBox1.Items.Add(port);
            }
            if (this.ComboBox1.Items.Count > 0)
            {
                // Selects the last port listed. With no ports, nothing stays selected, and Connect
                // then returns at its null check.
                this.ComboBox1.SelectedIndex = this.ComboBox1.Items.Count - 1;
            }
        }

        private void DisconnectButton_Click(object sender, EventArgs e)
        {
            // A running sync test stops, so its ticks don't drive the motors connected next.
            syncTimer?.Stop();
            // The port is closed directly on the SerialPort rather than through the motor's Close
            // method, so a failure here throws instead of showing a message box.
            if ((targetMotor1 != null) && (targetMotor1.serialPort.IsOpen))
            {
                targetMotor1.serialPort.Close();
                listBox1.Items.Remove(targetMotor1);
                targetMotor1 = null;
            }
            if ((targetMotor2 != null) && (targetMotor2.serialPort.IsOpen))
            {
                targetMotor2.serialPort.Close();
                listBox1.Items.Remove(targetMotor2);
                targetMotor2 = null;
            }
        }

        private void SyncTestButton_Click(object sender, EventArgs e)
        {
            if ((targetMotor1 != null) && (targetMotor2 != null))
            {
                // A click while a sync test runs is ignored, so the motors don't move twice.
                if ((syncTimer != null) && syncTimer.Enabled)
                {
                    return;
                }

                // The speed is set once, before the timer starts. 10 rpm becomes about 1.047 rad/s
                // in SpeedRpm.
                targetMotor1.SpeedRpm(10f);
                targetMotor2.SpeedRpm(10f);
                // The handler captures this counter, and it belongs to this click alone, so each
                // new test counts from zero.
                int moveCount = 0;

                // No SynchronizingObject is set, so Elapsed runs on a thread-pool thread and the
                // handler must not touch controls. Ticks at 3 s through 30 s each move both motors
                // by 36°, ten moves making 360°. The tick at 33 s stops the timer.
                var timer = new System.Timers.Timer(3000);//3秒ごとに処理
                // The timer is kept in the field so the running check above and Disconnect can
                // reach it.
                syncTimer = timer;
                timer.Elapsed += (sr, er) => {
                    if (moveCount < 10)
                    {
                        Console.WriteLine("5回繰り返します");
                        targetMotor1.MoveByDistanceDegree(36f);
                        targetMotor2.MoveByDistanceDegree(36f);
                        moveCount++;
                    }
                    else
                    {
                        timer.Stop();//処理終了
                        Console.WriteLine("処理を終了しました");
                    }

                };
                timer.Start();
            }
            else
            {
                MessageBox.Show("Connect 2 motors");
            }
        }

        private void EnableButton_Click(object sender, EventArgs e)
        {
            if ((targetMotor1 != null) && (targetMotor2 != null))
            {

                // Each motor gets its own enable frame in turn. A motor whose port has closed
                // sends nothing, but its command ID still advances.
                targetMotor1.Enable();
                targetMotor2.Enable();

            }
            else
            {
                MessageBox.Show("Connect 2 motors");
            }

        }
    }
}
