using System;
using System.Linq;
using Xunit;

namespace FenlaRix.Tests
{
    /// <summary>
    /// The frames that SolreraMotor_USB's commands write, byte for byte, as the stand-in motor on
    /// /dev/ttyUSB0 receives them.
    /// </summary>
    public class SolreraMotorUsbTests : IDisposable
    {
        readonly SolreraMotor_USB motor = new SolreraMotor_USB("/dev/ttyUSB0");

        public void Dispose()
        {
            motor.Close();
        }

        /// <summary>
        /// The port is opened before the mark is taken, so only this batch's frames are counted;
        /// Frames returns once count frames arrive or its timeout passes.
        /// </summary>
        string[] Sent(int count, Action<SolreraMotor_USB> commands)
        {
            motor.Open();
            int mark = MotorLog.Mark();
            commands(motor);
            return MotorLog.Frames(mark, count).Select(frame => frame.Substring("/dev/ttyUSB0: ".Length)).ToArray();
        }

        [Fact]
        public void MotionCommands()
        {
            Assert.Equal(new[]
            {
                "46 00 00 00 00",
                "51 00 01 00 00",
                "50 00 02 00 00",
                "58 00 03 3F C0 00 00 00 00",
                "58 00 04 3F 86 0A 92 00 00",
                "60 00 05 00 00",
                "61 00 06 00 00",
                "66 00 07 C0 00 00 00 00 00",
                "66 00 08 3F C9 0F DB 00 00",
                "68 00 09 3E 80 00 00 00 00",
                "68 00 0A 3F 20 D9 7C 00 00",
                "6C 00 0B 00 00",
                "6D 00 0C 00 00",
            }, Sent(13, m =>
            {
                m.readDeviceName();
                m.Enable();
                m.Disable();
                m.Speed(1.5f);
                // SpeedRpm sends 3F 86 0A 92, about 1.0472, which is 10 rpm in radians per second.
                // MoveToPositionDegree(90f) sends 3F C9 0F DB, the single for π/2, so degree
                // arguments are converted to radians.
                m.SpeedRpm(10f);
                m.RunForward();
                m.RunReverse();
                m.MoveToPosition(-2f);
                m.MoveToPositionDegree(90f);
                m.MoveByDistance(0.25f);
                m.MoveByDistanceDegree(36f);
                m.Free();
                m.Stop();
            }));
        }

        [Fact]
        public void LedAndWait()
        {
            Assert.Equal(new[]
            {
                "E0 00 00 02 10 20 30 00 00",
                "E0 00 01 03 FF 00 01 00 00",
                "92 00 02 01 02 03 04 00 00",
            }, Sent(3, m =>
            {
                // The LED state becomes one byte, 02 for OnFlash and 03 for OnDim, followed by the
                // red, green and blue bytes as given.
                m.Led(SolreraMotor_USB.LedState.OnFlash, 0x10, 0x20, 0x30);
                m.Led(SolreraMotor_USB.LedState.OnDim, 0xFF, 0x00, 0x01);
                // wait sends its 32-bit argument big-endian: 0x01020304 becomes 01 02 03 04.
                m.wait(0x01020304);
            }));
        }

        [Fact]
        public void TeachingAndPlayback()
        {
            Assert.Equal(new[]
            {
                "AD 00 00 01 02 00 00",
                "AE 00 01 00 00",
                "AA 00 02 00 03 00 00 EA 60 00 00",
                "AB 00 03 00 00",
                "AC 00 04 00 00",
                "85 00 05 00 03 00 00 00 02 01 00 00",
                "86 00 06 00 04 00 00 00 00 00 00 00",
                "87 00 07 00 00",
                "88 00 08 00 00",
            }, Sent(9, m =>
            {
                m.EraseMotion(0x0102);
                m.EraseAllMotion();
                // The motion index goes out as two bytes and the time as four: 3 and 60000 become
                // 00 03 and 00 00 EA 60.
                m.PrepareTeachingMotion(3, 60000);
                m.StartTeachingMotionFromPrep();
                m.StopTeachingMotion();
                // Playback start and prepare send the index in two bytes, the count in four and
                // the option in one, here 01 for startFromCurrent and 00 for startFromABS.
                m.StartPlaybackMotion(3, 2, SolreraMotor_USB.playbackOption.startFromCurrent);
                m.PreparePlaybackMotion(4, 0, SolreraMotor_USB.playbackOption.startFromABS);
                m.StartPlaybackMotionFromPrep();
                m.StopPlaybackMotion();
            }));
        }

        [Fact]
        public void TasksetsAndIntervals()
        {
            Assert.Equal(new[]
            {
                "A3 00 00 0A 0B 00 00",
                "A4 00 01 00 00",
                "16 00 02 00 00 00 14 00 00",
                "17 00 03 00 00 03 E8 00 00",
            }, Sent(4, m =>
            {
                m.EraseTaskset(0x0A0B);
                m.EraseAllTasksets();
                // Intervals go out as four-byte big-endian values: 20 is 00 00 00 14 and 1000 is
                // 00 00 03 E8.
                m.TeachingInterval(20);
                m.PlaybackInterval(1000);
            }));
        }

        [Fact]
        public void RebootAndChecksumWhichKeepsItsFixedId()
        {
            Assert.Equal(new[]
            {
                "F0 00 00 00 00",
                "F3 00 00 01 6F 43",
                "F3 00 00 00 6F 43",
                "F0 00 01 00 00",
            }, Sent(4, m =>
            {
                m.Reboot();
                // Both EnableCheckSum frames carry id 00 00 and take nothing from the counter, so
                // the second Reboot gets 00 01; these frames end in two bytes other than 00 00.
                m.EnableCheckSum(true);
                m.EnableCheckSum(false);
                m.Reboot();
            }));
        }

        [Fact]
        public void CommandIdWrapsToZeroAfter0xFFFF()
        {
            // Starting the counter at 0xFFFE shows that the last id, 0xFFFF, is used before the
            // counter wraps to 0.
            motor.commandID = 0xFFFE;
            Assert.Equal(new[] { "51 FF FE 00 00", "51 FF FF 00 00", "51 00 00 00 00" },
                Sent(3, m =>
                {
                    m.Enable();
                    m.Enable();
                    m.Enable();
                }));
        }

        [Fact]
        public void CommandOnAClosedPortWritesNothingButUsesItsId()
        {
            // Sent before the port is opened; the next frame carries id 1, so this call used id 0
            // even though nothing reached the log.
            motor.Enable();
            Assert.Equal(new[] { "51 00 01 00 00" }, Sent(1, m => m.Enable()));
        }
    }
}
