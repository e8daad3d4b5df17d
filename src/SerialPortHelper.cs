/*
 * Keeps one shared static serial port behind static methods marked for native marshaling, so a
 * caller can list ports, open one by index at 9600 baud, write bytes and close it. Port indices
 * refer to the array GetPortNames returns at each call.
 */
using System;
using System.IO.Ports;
using System.Runtime.InteropServices;

namespace eltaro
{
    public class SerialPortHelper
    {
        /// <summary>
        /// Created lazily by the first three methods and kept after closeComPort, so initComPort
        /// reuses it.
        /// </summary>
        private static SerialPort comport;

        public static int getNumComPorts()
        {
            if (comport == null) {
                comport = new System.IO.Ports.SerialPort();
            }
            string[] portnames = SerialPort.GetPortNames();
            // GetUpperBound(0) is length minus one, so no ports gives -1 and a count of 0.
            return portnames.GetUpperBound(0) + 1;
        }

        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static string getComPortName(int which)
        {
            if (comport == null) {
                comport = new System.IO.Ports.SerialPort();
            }
            string[] portnames = SerialPort.GetPortNames();
            // which must lie from 0 to count minus 1, or the array access throws
            // IndexOutOfRangeException.
            return portnames[which];
        }

        public static int initComPort(int which)
        {
            if (comport == null) {
                comport = new System.IO.Ports.SerialPort();
            }
            string[] portnames = SerialPort.GetPortNames();
            string portname = null;

            if (portnames.GetUpperBound(0) < 0) {
                return -1;
            }
            portname = portnames[which];

            // SerialPort rejects a new PortName while open, so any earlier port is closed first.
            closeComPort();
            comport.PortName = portname;
            comport.BaudRate = 9600;
            comport.Open();
            return 0;
        }

        public static int writeToComPort([MarshalAs(UnmanagedType.LPArray, SizeParamIndex=1, SizeConst=2000)]byte[] text, int len)
        {
            if (comport != null && comport.IsOpen) {
                try {
                    comport.Write(text, 0, len);
                } catch (TimeoutException) {
                    // A timeout reports 0 bytes written, as does a port that is not open.
                    return 0;
                }
                return len;
            }
            return 0;
        }

        public static int closeComPort()
        {
            if (comport != null && comport.IsOpen)
            {
                comport.Close();
            }
            return 0;
        }
    }
}
