/*
 * Sends debug messages to standard output only for the Terminal device and writes nothing for any
 * other value. An exception goes to standard error as its full ToString text.
 */
using System;

namespace CalAppPlatform
{
    public static class AppLogger
    {
        public static void WriteDebugMessage(UI_IO_DebugDevice device, string message)
        {
            switch (device)
            {
                case UI_IO_DebugDevice.Terminal:
                    Console.WriteLine(message);
                    break;
            }
        }

        public static void WriteExceptionMessage(Exception exp)
        {
            Console.Error.WriteLine(exp.ToString());
        }
    }
}
