/*
 * Tests the serial helper against one stub device, reading back what the stub appends to its file
 * to check writes. xUnit makes a new instance per test, so Dispose closes the port after each.
 */
using eltaro;
using Xunit;

// Run beside stubs/serial-device.sh. One class: the tests share the library's one static port.
public class SerialPortHelperTests : IDisposable
{
    const string Received = "/tmp/ttyRobot0.in";

    public void Dispose() => SerialPortHelper.closeComPort();

    static void Open()
    {
        Assert.Equal("/dev/ttyRobot0", SerialPortHelper.getComPortName(0));
        Assert.Equal(0, SerialPortHelper.initComPort(0));
    }

    static byte[] ReceivedAfter(int length)
    {
        // Polls every 20 ms, about one second at most, until the file reaches length, then returns
        // it even if shorter.
        for (int i = 0; i < 50 && new FileInfo(Received).Length < length; i++) Thread.Sleep(20);
        return File.ReadAllBytes(Received);
    }

    [Fact]
    public void ListsTheDeviceAsTheOnlyPort()
    {
        Assert.Equal(1, SerialPortHelper.getNumComPorts());
        Assert.Equal("/dev/ttyRobot0", SerialPortHelper.getComPortName(0));
    }

    [Fact]
    public void WritesBytesToTheOpenPort()
    {
        Open();
        byte[] before = File.ReadAllBytes(Received), text = "F100"u8.ToArray();
        Assert.Equal(4, SerialPortHelper.writeToComPort(text, 4));
        Assert.Equal(before.Concat(text), ReceivedAfter(before.Length + 4));
    }

    [Fact]
    public void ClosedPortSendsNothingAndOpensAgain()
    {
        Open();
        Assert.Equal(0, SerialPortHelper.closeComPort());
        byte[] before = File.ReadAllBytes(Received);
        Assert.Equal(0, SerialPortHelper.writeToComPort("F100"u8.ToArray(), 4));
        // Nothing should arrive, so this waits out the timeout, then finds the file unchanged.
        Assert.Equal(before, ReceivedAfter(before.Length + 1));
        Open();
    }

    [Fact]
    public void NoPortListedCannotOpen()
    {
        // Hiding the device directory is expected to drop the port from the listing; finally
        // restores it for later tests.
        Directory.Move("/sys/class/tty/ttyRobot0/device", "/sys/class/tty/ttyRobot0/aside");
        try
        {
            Assert.Equal(0, SerialPortHelper.getNumComPorts());
            Assert.Equal(-1, SerialPortHelper.initComPort(0));
        }
        finally
        {
            Directory.Move("/sys/class/tty/ttyRobot0/aside", "/sys/class/tty/ttyRobot0/device");
        }
    }
}
