/*
 * Drives one motor over a serial link by writing binary command frames to its port. Each command
 * method except EnableCheckSum builds a frame from a one-byte command code, a two-byte sequence ID
 * from GetIDBytes, any big-endian payload from the conversion helpers, and two trailing zero
 * bytes. It writes the frame only while the port is open. The ID counter belongs to each instance
 * and advances on every call to GetIDBytes, whether or not the frame is sent. The constructor only
 * configures the port, so Open must succeed before any command reaches the device. The degree and
 * rpm wrappers convert their input to radian units before they delegate.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.Linq;

public class SolreraMotor_USB
{
    //フィールド
    public SerialPort serialPort;
    /// <summary>
    /// Sequence number that GetIDBytes writes big-endian into bytes 1–2 of each frame. It starts at
    /// 0 and wraps back to 0 after 0xFFFF.
    /// </summary>
    public UInt16 commandID;

    /// <summary>
    /// Configures the port but doesn't open it, so every command is dropped until Open succeeds.
    /// </summary>
    public SolreraMotor_USB(string portName)
    {
        //UARTのオブジェクトを作成
        serialPort = new SerialPort();
        serialPort.PortName = portName;//通信に使用するポートを設定
        // 115200 baud with 8 data bits, no parity and one stop bit.
        serialPort.BaudRate = 115200;
        serialPort.DataBits = 8;
        serialPort.DtrEnable = true;
        // RTS/CTS hardware flow control. RtsEnable and DtrEnable are also asserted.
        serialPort.Handshake = Handshake.RequestToSend;
        serialPort.Parity = Parity.None;
        serialPort.RtsEnable = true;
        serialPort.StopBits = StopBits.One;
        serialPort.DataReceived += new SerialDataReceivedEventHandler(DataReceivedHandler);
    }
    //ポートが開かれて、受信データがある場合に呼ばれる
    private static void DataReceivedHandler(
                        object sender,
                        SerialDataReceivedEventArgs e)
    {

    }
    /// <summary>
    /// Returns false instead of throwing when the port can't be opened, and shows the error text in
    /// a message box. Form1 stores a motor only when this returns true.
    /// </summary>
    public bool Open()//ポートを開く
    {
        try
        {
            serialPort.Open();
        }
        catch(Exception exception)
        {
            MessageBox.Show(exception.Message);
            return false;
        }
        return true;
    }
    /// <summary>
    /// Uses the same pattern as Open: a failure shows a message box and returns false.
    /// </summary>
    public bool Close()//ポートを閉じる
    {
        try
        {
            serialPort.Close();
        }
        catch (Exception exception)
        {
            MessageBox.Show(exception.Message);
            return false;
        }
        return true;
    }

    public byte[] GetIDBytes()
    {
        // The current value is serialised before the increment. For example, commandID 0x0102
        // gives {0x01, 0x02} and leaves 0x0103. At 0xFFFF the frame gets {0xFF, 0xFF} and the
        // counter resets to 0.
        byte[] response = UInt16ToBytes(commandID);
        if (commandID < 0xFFFF)
            commandID++;
        else
            commandID = 0;
        return response;
    }
    enum Endian { Little, Big }
    static byte[] CorrectEndianBytes(byte[] bytes, Endian endian)
    {
        // == binds tighter than ^, so this reads IsLittleEndian ^ (endian == Little). The bytes
        // are reversed only when the host order differs from the requested one. For Big on a
        // little-endian host this is true ^ false, so the bytes are reversed.
        if (BitConverter.IsLittleEndian ^ endian == Endian.Little)
            return bytes.Reverse().ToArray();
        else
            return bytes;
    }

    static byte[] FloatToBytes(float value)
    {
        // On any host the result is big-endian. For example, 1.0f becomes 3F 80 00 00.
        return CorrectEndianBytes(BitConverter.GetBytes(value), Endian.Big);
    }

    static byte[] UInt16ToBytes(UInt16 value)
    {
        return CorrectEndianBytes(BitConverter.GetBytes(value), Endian.Big);
    }

    static byte[] UInt32ToBytes(UInt32 value)
    {
        return CorrectEndianBytes(BitConverter.GetBytes(value), Endian.Big);
    }

    static float BytesToFloat(byte[] bytes)
    {
        // The input is reversed whatever the host order, so big-endian bytes decode correctly only
        // on a little-endian host.
        byte[] bytes_reversed = bytes.Reverse().ToArray();
        // Any length other than 4 returns 0 instead of throwing, so a short buffer can't be told
        // apart from a real zero.
        if (bytes.Count() == sizeof(float))
        {
            return BitConverter.ToSingle(bytes_reversed, 0);
        }
        else
        {
            return 0;
        }
    }
    static UInt16 BytesToUInt16(byte[] bytes)
    {
        byte[] bytes_reversed = bytes.Reverse().ToArray();
        if (bytes.Count() == sizeof(UInt16))
        {
            return BitConverter.ToUInt16(bytes_reversed, 0);
        }
        else
        {
            return 0;
        }
    }
    static UInt32 BytesToUInt32(byte[] bytes)
    {
        byte[] bytes_reversed = bytes.Reverse().ToArray();
        if (bytes.Count() == sizeof(UInt32))
        {
            return BitConverter.ToUInt32(bytes_reversed, 0);
        }
        else
        {
            return 0;
        }
    }

    private delegate void dataReceived(SolreraMotor_USB motor);

    //命令リスト
    /* basic */
    public void readDeviceName()
    {
        // Five-byte frame: command code, two ID bytes, two zero bytes. The write length comes from
        // tail, which reaches 5 here.
        byte[] Data = new byte[5];
        int tail = 0;
        Data[tail++] = 0x46;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        // When the port is closed the frame is silently dropped, but GetIDBytes has already
        // advanced commandID.
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }
    public void Enable()
    {
        byte[] Data = new byte[5];
        int tail = 0;
        Data[tail++] = 0x51;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }

    }
    public void Disable()
    {
        byte[] Data = new byte[5];
        int tail = 0;
        Data[tail++] = 0x50;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }
    public void Speed(float value)
    {
        // Nine bytes: 1 command code + 2 ID + 4 float + 2 trailing zeros.
        byte[] Data = new byte[9];
        int tail = 0;
        byte[] FloatBytes = FloatToBytes(value);
        Data[tail++] = 0x58;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        FloatBytes.CopyTo(Data, tail);
        tail += sizeof(float);
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }
    public void SpeedRpm(float rpm)
    {
        // Multiplies by 2π/60 to turn revolutions per minute into radians per second. For example,
        // 10 rpm × 0.10472 ≈ 1.047.
        Speed(rpm * (2.0f * (float)Math.PI / 60.0f));
    }

    public void RunForward()
    {
        byte[] Data = new byte[5];
        int tail = 0;
        Data[tail++] = 0x60;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }
    public void RunReverse()
    {
        byte[] Data = new byte[5];
        int tail = 0;
        Data[tail++] = 0x61;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }
    public void MoveToPosition(float value)
    {
        byte[] Data = new byte[9];
        int tail = 0;
        byte[] FloatBytes = FloatToBytes(value);
        Data[tail++] = 0x66;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        FloatBytes.CopyTo(Data, tail);
        tail += sizeof(float);
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }
    public void MoveToPositionDegree(float degree)
    {
        // Degrees become radians through π/180. For example, 90° becomes about 1.571.
        MoveToPosition(degree * ((float)Math.PI / 180.0f));
    }
    public void MoveByDistance(float value)
    {
        byte[] Data = new byte[9];
        int tail = 0;
        byte[] FloatBytes = FloatToBytes(value);
        Data[tail++] = 0x68;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        FloatBytes.CopyTo(Data, tail);
        tail += sizeof(float);
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }
    public void MoveByDistanceDegree(float degree)
    {
        // Degrees become radians the same way. For example, the sync test's 36° becomes 36 ×
        // 0.017453 ≈ 0.628.
        MoveByDistance(degree * ((float)Math.PI / 180.0f));
    }
    public void Free()
    {
        byte[] Data = new byte[5];
        int tail = 0;
        Data[tail++] = 0x6C;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }
    public void Stop()
    {
        byte[] Data = new byte[5];
        int tail = 0;
        Data[tail++] = 0x6D;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }
    public void wait(UInt32 time_ms)
    {
        byte[] Data = new byte[9];
        int tail = 0;
        // The time in milliseconds is sent as a big-endian UInt32. For example, 1000 becomes 00 00
        // 03 E8.
        byte[] UInt32Bytes = UInt32ToBytes(time_ms);
        Data[tail++] = 0x92;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        UInt32Bytes.CopyTo(Data, tail);
        tail += sizeof(UInt32);
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }
    public enum LedState { Off, OnSolid, OnFlash, OnDim };
    public void Led(LedState state, byte red, byte green, byte blue)
    {
        byte[] Data = new byte[9];
        int tail = 0;
        Data[tail++] = 0xE0;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        // The state byte is the enum's position, Off = 0 through OnDim = 3, followed by one byte
        // each for red, green and blue.
        Data[tail++] = (byte)state;
        Data[tail++] = red;
        Data[tail++] = green;
        Data[tail++] = blue;
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }

    /* autonomy */
    public void EraseMotion(UInt16 index)
    {
        // Seven bytes: 1 command code + 2 ID + 2 big-endian index + 2 trailing zeros.
        byte[] Data = new byte[7];
        int tail = 0;
        byte[] UInt16Bytes = UInt16ToBytes(index);
        Data[tail++] = 0xAD;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        UInt16Bytes.CopyTo(Data, tail);
        tail += sizeof(UInt16);
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }
    public void EraseAllMotion()
    {
        byte[] Data = new byte[5];
        int tail = 0;
        Data[tail++] = 0xAE;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }
    public void PrepareTeachingMotion(UInt16 index, UInt32 time)
    {
        // Eleven bytes: 1 command code + 2 ID + 2 index + 4 time + 2 trailing zeros, with both
        // numbers big-endian.
        byte[] Data = new byte[11];
        int tail = 0;
        byte[] UInt16Bytes = UInt16ToBytes(index);
        byte[] UInt32Bytes = UInt32ToBytes(time);
        Data[tail++] = 0xAA;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        UInt16Bytes.CopyTo(Data, tail);
        tail += sizeof(UInt16);
        UInt32Bytes.CopyTo(Data, tail);
        tail += sizeof(UInt32);
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }
    public void StartTeachingMotionFromPrep()
    {
        byte[] Data = new byte[5];
        int tail = 0;
        Data[tail++] = 0xAB;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }
    public void StopTeachingMotion()
    {
        byte[] Data = new byte[5];
        int tail = 0;
        Data[tail++] = 0xAC;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }
    public enum playbackOption { startFromABS, startFromCurrent };
    public void StartPlaybackMotion(UInt16 index, UInt32 repeating, playbackOption option)
    {
        // Twelve bytes: 1 command code + 2 ID + 2 index + 4 repeat count + 1 option + 2 trailing
        // zeros.
        byte[] Data = new byte[12];
        int tail = 0;
        byte[] UInt16Bytes = UInt16ToBytes(index);
        byte[] UInt32Bytes = UInt32ToBytes(repeating);
        Data[tail++] = 0x85;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        UInt16Bytes.CopyTo(Data, tail);
        tail += sizeof(UInt16);
        UInt32Bytes.CopyTo(Data, tail);
        tail += sizeof(UInt32);
        // The option byte is the enum position: startFromABS = 0, startFromCurrent = 1.
        Data[tail++] = (byte)option;
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }
    /// <summary>
    /// Same layout as StartPlaybackMotion; only the command code byte differs.
    /// </summary>
    public void PreparePlaybackMotion(UInt16 index, UInt32 repeating, playbackOption option)
    {
        byte[] Data = new byte[12];
        int tail = 0;
        byte[] UInt16Bytes = UInt16ToBytes(index);
        byte[] UInt32Bytes = UInt32ToBytes(repeating);
        Data[tail++] = 0x86;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        UInt16Bytes.CopyTo(Data, tail);
        tail += sizeof(UInt16);
        UInt32Bytes.CopyTo(Data, tail);
        tail += sizeof(UInt32);
        Data[tail++] = (byte)option;
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }
    public void StartPlaybackMotionFromPrep()
    {
        byte[] Data = new byte[5];
        int tail = 0;
        Data[tail++] = 0x87;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }
    public void StopPlaybackMotion()
    {
        byte[] Data = new byte[5];
        int tail = 0;
        Data[tail++] = 0x88;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }

    public void EraseTaskset(UInt16 index)
    {
        // Same seven-byte layout as EraseMotion, carrying a big-endian index.
        byte[] Data = new byte[7];
        int tail = 0;
        byte[] UInt16Bytes = UInt16ToBytes(index);
        Data[tail++] = 0xA3;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        UInt16Bytes.CopyTo(Data, tail);
        tail += sizeof(UInt16);
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }
    public void EraseAllTasksets()
    {
        byte[] Data = new byte[5];
        int tail = 0;
        Data[tail++] = 0xA4;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }

    /* command */
    public void TeachingInterval(UInt32 interval)
    {
        byte[] Data = new byte[9];
        int tail = 0;
        // Nine-byte frame with a big-endian UInt32 payload, the same layout as wait.
        // PlaybackInterval below uses it too.
        byte[] UInt32Bytes = UInt32ToBytes(interval);
        Data[tail++] = 0x16;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        UInt32Bytes.CopyTo(Data, tail);
        tail += sizeof(UInt32);
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }
    public void PlaybackInterval(UInt32 interval)
    {
        byte[] Data = new byte[9];
        int tail = 0;
        byte[] UInt32Bytes = UInt32ToBytes(interval);
        Data[tail++] = 0x17;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        UInt32Bytes.CopyTo(Data, tail);
        tail += sizeof(UInt32);
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }
    public void Reboot()
    {
        byte[] Data = new byte[5];
        int tail = 0;
        Data[tail++] = 0xF0;
        GetIDBytes().CopyTo(Data, tail);
        tail += sizeof(UInt16);
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }

    /* other */
    public void EnableCheckSum(Boolean isEnabled)
    {
        // This is the one frame without a call to GetIDBytes. The two ID positions hold zeros, so
        // commandID doesn't advance. The six bytes are the command code, two zeros, the state byte
        // and two fixed bytes.
        byte[] Data = new byte[6];
        int tail = 0;
        Data[tail++] = 0xF3;
        Data[tail++] = 0x00;
        Data[tail++] = 0x00;
        // True is sent as 0x01 and false as 0x00.
        byte state = (isEnabled) ? (byte)0x01 : (byte)0x00;
        Data[tail++] = state;
        Data[tail++] = 0x6F;
        Data[tail++] = 0x43;

        if (serialPort.IsOpen)
        {
            serialPort.Write(Data, 0, tail);
        }
    }


}
