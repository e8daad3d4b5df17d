/*
 * Prints the helper's serial ports by index, then opens the one at args[0], sends args[1] as ASCII
 * and closes it, printing each result.
 */
#:project ../src/SerialPortHelper.csproj
// Usage: dotnet run example/example.cs -- INDEX TEXT
using eltaro;

int count = SerialPortHelper.getNumComPorts();
Console.WriteLine(count);
for (int i = 0; i < count; i++) {
    Console.WriteLine(i + " " + SerialPortHelper.getComPortName(i));
}
byte[] text = System.Text.Encoding.ASCII.GetBytes(args[1]);
Console.WriteLine(SerialPortHelper.initComPort(int.Parse(args[0])));
Console.WriteLine(SerialPortHelper.writeToComPort(text, text.Length));
Console.WriteLine(SerialPortHelper.closeComPort());
