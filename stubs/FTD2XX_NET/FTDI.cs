// Stand-in for FTDI's D2XX driver wrapper (FTD2XX_NET) and an FT232R, which cannot be had here.
// The device is attached only when the environment variable FT232_PINS names a file; each byte
// written in bit-bang mode is appended to that file as one line of eight 0/1 characters, D7 first.
using System;
using System.IO;

namespace FTD2XX_NET
{
    public class FTDI
    {
        public enum FT_STATUS
        {
            FT_OK,
            FT_DEVICE_NOT_FOUND,
            FT_DEVICE_NOT_OPENED,
        }

        [Flags]
        public enum FT_PURGE
        {
            FT_PURGE_RX = 1,
            FT_PURGE_TX = 2,
        }

        string pinsFile;

        public bool IsOpen { get; private set; }

        public FT_STATUS OpenByIndex(uint index)
        {
            pinsFile = Environment.GetEnvironmentVariable("FT232_PINS");
            if (index != 0 || string.IsNullOrEmpty(pinsFile))
            {
                return FT_STATUS.FT_DEVICE_NOT_FOUND;
            }
            File.AppendAllText(pinsFile, "");
            IsOpen = true;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS SetBitMode(byte mask, byte mode)
        {
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        public FT_STATUS Purge(FT_PURGE purgeMask)
        {
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        public FT_STATUS Write(byte[] data, int numBytesToWrite, ref uint numBytesWritten)
        {
            if (!IsOpen)
            {
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            }
            for (int i = 0; i < numBytesToWrite; i++)
            {
                File.AppendAllText(pinsFile, Convert.ToString(data[i], 2).PadLeft(8, '0') + "\n");
            }
            numBytesWritten = (uint)numBytesToWrite;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS Close()
        {
            IsOpen = false;
            return FT_STATUS.FT_OK;
        }
    }
}
