using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenlaRix.Tests
{
    /// <summary>
    /// The window's jobs, run through its own handlers against the stand-in motors on
    /// /dev/ttyUSB0 and /dev/ttyUSB1.
    /// </summary>
    public class Form1Tests : IDisposable
    {
        readonly Form1 form = new Form1();

        /// <summary>
        /// Closes the ports of both motor slots before disposing the form; the null-conditional
        /// skips a slot the test left empty.
        /// </summary>
        public void Dispose()
        {
            foreach (var motor in new[] { form.targetMotor1, form.targetMotor2 })
            {
                motor?.serialPort.Close();
            }
            form.Dispose();
        }

        /// <summary>
        /// Invokes a non-public instance handler by name, with the form as sender and empty event
        /// args; a misspelled name makes GetMethod return null and the call throw.
        /// </summary>
        void Click(string handler)
        {
            typeof(Form1).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { form, EventArgs.Empty });
        }

        T Control<T>(string name)
        {
            return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        void Connect(string port)
        {
            Control<ComboBox>("ComboBox1").SelectedItem = port;
            Click("ConnectionButton_Click");
        }

        /// <summary>
        /// Load must run first so that the combo box holds the port names Connect selects.
        /// </summary>
        void ConnectBoth()
        {
            Click("Form1_Load");
            Connect("/dev/ttyUSB0");
            Connect("/dev/ttyUSB1");
        }

        [Fact]
        public void LoadListsPortsAndSelectsTheLast()
        {
            Click("Form1_Load");
            var ports = Control<ComboBox>("ComboBox1");
            Assert.Contains("/dev/ttyUSB0", ports.Items.Cast<string>());
            Assert.Contains("/dev/ttyUSB1", ports.Items.Cast<string>());
            // Load selects the last listed port, so SelectedIndex is Count - 1.
            Assert.Equal(ports.Items.Count - 1, ports.SelectedIndex);
        }

        [Fact]
        public void ReloadListsANewPort()
        {
            Click("Form1_Load");
            // An empty file at this path stands in for a newly attached device. It is deleted in
            // finally even if the handler throws, and the later assertion shows the list keeps
            // what the reload found.
            File.Create("/dev/ttyUSB9").Dispose();
            try
            {
                Click("reloadButton_Click");
            }
            finally
            {
                File.Delete("/dev/ttyUSB9");
            }
            Assert.Contains("/dev/ttyUSB9", Control<ComboBox>("ComboBox1").Items.Cast<string>());
        }

        [Fact]
        public void ConnectFillsMotor1ThenMotor2()
        {
            Click("Form1_Load");
            Connect("/dev/ttyUSB0");
            var motor1 = form.targetMotor1;
            Assert.True(motor1.serialPort.IsOpen);
            // Connecting the port that motor 1 already holds leaves motor 2 empty.
            Connect("/dev/ttyUSB0");
            Assert.Null(form.targetMotor2);
            Connect("/dev/ttyUSB1");
            var motor2 = form.targetMotor2;
            Assert.Equal("/dev/ttyUSB1", motor2.serialPort.PortName);
            Assert.True(motor2.serialPort.IsOpen);
            // With both slots full, a further connect changes neither slot and adds no list entry.
            Connect("/dev/ttyUSB1");
            Assert.Same(motor1, form.targetMotor1);
            Assert.Same(motor2, form.targetMotor2);
            Assert.Equal(new object[] { motor1, motor2 }, Control<ListBox>("listBox1").Items.Cast<object>());
        }

        [Fact]
        public void DisconnectClosesBothPortsAndFreesBothSlots()
        {
            ConnectBoth();
            // Starts a sync test whose move is due about three seconds later, so the disconnect
            // lands while it waits.
            Click("SyncTestButton_Click");
            var motors = new[] { form.targetMotor1, form.targetMotor2 };
            Click("DisconnectButton_Click");
            Assert.All(motors, motor => Assert.False(motor.serialPort.IsOpen));
            Assert.Null(form.targetMotor1);
            Assert.Null(form.targetMotor2);
            Assert.Empty(Control<ListBox>("listBox1").Items);
            // The sync test that ran stopped, and doesn't move the motors connected next.
            ConnectBoth();
            int mark = MotorLog.Mark();
            // Waits 3.5 seconds, longer than the sync test's delay, and expects no frame.
            Assert.Empty(MotorLog.Frames(mark, 1, 3500));
        }

        [Fact]
        public void EnableEnablesBothMotors()
        {
            ConnectBoth();
            int mark = MotorLog.Mark();
            Click("EnableButton_Click");
            // The two ports' frames may reach the log in either order, so they are sorted before
            // comparing.
            Assert.Equal(new[] { "/dev/ttyUSB0: 51 00 00 00 00", "/dev/ttyUSB1: 51 00 00 00 00" },
                MotorLog.Frames(mark, 2).OrderBy(frame => frame));
        }

        [Fact]
        public void SyncTestSetsTenRpmThenMovesBothBy36DegreesAfterThreeSeconds()
        {
            ConnectBoth();
            int mark = MotorLog.Mark();
            var stopwatch = Stopwatch.StartNew();
            Click("SyncTestButton_Click");
            Click("SyncTestButton_Click");
            Assert.Equal(new[] { "/dev/ttyUSB0: 58 00 00 3F 86 0A 92 00 00", "/dev/ttyUSB1: 58 00 00 3F 86 0A 92 00 00" },
                MotorLog.Frames(mark, 2).OrderBy(frame => frame));
            // The move frames carry id 1, the next id after the speed command.
            Assert.Equal(new[] { "/dev/ttyUSB0: 68 00 01 3F 20 D9 7C 00 00", "/dev/ttyUSB1: 68 00 01 3F 20 D9 7C 00 00" },
                MotorLog.Frames(mark + 2, 2).OrderBy(frame => frame));
            // Frames waits for both move frames, so the elapsed time brackets the three-second
            // delay.
            Assert.InRange(stopwatch.ElapsedMilliseconds, 2500, 5000);
            // The second click, while the test ran, started no second test.
            Assert.Empty(MotorLog.Frames(mark + 4, 1, 1000));
        }
    }
}
