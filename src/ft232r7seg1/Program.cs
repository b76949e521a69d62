/*
 * Opens the first FTDI device, switches its eight pins to outputs, then turns key presses into
 * display updates until Esc is pressed. Digits and letters show their pattern, Space blanks the
 * display, '.' toggles the decimal point, and Alt plus a to g lights one segment. Every exit path
 * goes through AppClose. It blanks the display, closes the device, waits for a key and ends the
 * process with an ExitCode value. The device and controller are static fields so that AppClose can
 * reach them from any exit path.
 */
using System;
using FT232Seg7Lib1;

namespace ft232r7seg1
{
    class Program
    {
        static FTD2XX_NET.FTDI ftdev;
        static Seg7Ctrl segled;

        /// <summary>
        /// 7セグ点灯テスト。キー入力に応じて7セグを点灯させる。
        /// </summary>
        static void Main(string[] args)
        {
            ftdev = new FTD2XX_NET.FTDI();
            // Index 0 is the first device in the driver's enumeration order.
            if (ftdev.OpenByIndex(0) != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
            {
                // AppClose ends the process through Environment.Exit, so execution never continues
                // past a failed open.
                AppClose("FT232 open error.", ExitCode.FT232_OpenError);
            }
            // Mask 0xFF makes all eight pins outputs, and mode 0x01 selects asynchronous bit-bang,
            // so each written byte appears directly on the pins.
            if (ftdev.SetBitMode(0xFF, 0x01) != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
            {
                AppClose("FT232 initialize error.", ExitCode.FT232_InitializeError);
            }

            Console.WriteLine("FT232 open" + Environment.NewLine);
            segled = new Seg7Ctrl(ftdev);

            Console.WriteLine("【7セグ点灯テスト 動作中】下記のキー入力を受け付けます。");
            Console.WriteLine();
            Console.WriteLine("　0-9 a-z A-Z … 数字とアルファベット" + Environment.NewLine +
                              "　. … 小数点の点灯と消灯" + Environment.NewLine +
                              "　[Alt]キー ＋ a b c d e f g … セグメントを個別に点灯" + Environment.NewLine +
                              "　[Space]キー … 消去（消灯）" + Environment.NewLine +
                              "　[Esc]キー … 終了");

            ConsoleKeyInfo cki;
            byte segptn;
            char cc;
            // Tracks whether the decimal point is currently on, so each '.' press flips it.
            bool swDp = false;

            while ((cki = Console.ReadKey(true)).Key != ConsoleKey.Escape) // Keyが Escとなるまでは下記繰り返す。
            {
                // Exact comparison, so Alt combined with Shift or Ctrl falls through to the
                // character branch instead.
                if (cki.Modifiers == ConsoleModifiers.Alt)
                {
                    // alt + a～g が来ていれば
                    if (cki.Key >= ConsoleKey.A && cki.Key <= ConsoleKey.G)
                    {
                        // The key offset indexes the segment table, for example Alt+C gives 2,
                        // which is SegC (4) and lights segment c only.
                        segptn = Segment.SegAtoG[cki.Key - ConsoleKey.A];
                        segled.PutSegPtn(segptn);
                    }
                }
                else
                {
                    cc = cki.KeyChar;
                    if ('0' <= cc && cc <= '9')
                    {
                        // Converts the character to its digit, for example '7' minus '0' gives 7.
                        segled.PutNum(cc - '0');
                    }
                    else if ('a' <= cc && cc <= 'z' || 'A' <= cc && cc <= 'Z')
                    {
                        segled.PutChar(cc);
                    }
                    else if (cc == ' ')
                    {
                        segled.PutSegPtn(Segment.SegNull);
                    }
                    else if (cc == '.')
                    {
                        // Flips the flag first and passes the new value, so the first press turns
                        // the point on.
                        segled.PutSegDP((swDp = !swDp));
                    }
                    // DP以外で入力があったら、DPは消灯する。
                    if (cc != '.')
                    {
                        // A digit, letter or space writes a fresh pattern without DP, and resetting
                        // the flag keeps the next '.' press turning the point on.
                        swDp = false;
                    }
                }
            }

            Console.WriteLine();
            AppClose();
        }

        static void AppClose()
        {
            AppClose(null, ExitCode.NormalTermination);
        }

        static void AppClose(string mes, ExitCode code)
        {
            if (mes != null)
            {
                Console.WriteLine(mes + Environment.NewLine);
            }
            // Skips cleanup when the device never opened, for example when AppClose runs after an
            // open error.
            if (ftdev != null && ftdev.IsOpen)
            {
                if (segled != null)
                {
                    // Purges pending data first, then writes all-off so the display is blank
                    // before the device is closed.
                    segled.BufferClear();
                    segled.SetPortBits(Segment.SegNull);
                }
                ftdev.Close();
                Console.WriteLine("FT232 close");
            }

            Console.WriteLine("Press any key.");
            Console.ReadKey();
            // The enum value becomes the process exit code, for example 10 for an open error.
            System.Environment.Exit((int)code);
        }
    }

    enum ExitCode
    {
        NormalTermination = 0,
        FT232_OpenError = 10,
        FT232_InitializeError = 11,
        FT232_Error = 12,
        AnyReason = 255,
    };
}
