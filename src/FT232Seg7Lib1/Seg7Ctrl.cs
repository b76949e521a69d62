/*
 * Drives a seven-segment display through an FTDI device by writing one byte per update, with each
 * bit lighting one segment. The number, letter and raw-pattern methods turn their input into a
 * byte, remember it in currentSegPtn, then write it with SetPortBits. PutSegDP re-sends that
 * remembered byte with or without the decimal point, so the point does not survive the next
 * pattern write. IsFtError reflects only the most recent write or purge.
 */
namespace FT232Seg7Lib1
{
    /// <summary>
    /// FT232のビットバングで7セグLEDを点灯させるコントローラー
    /// </summary>
    public class Seg7Ctrl
    {
        readonly FTD2XX_NET.FTDI ftdev;

        /// <summary>
        /// Last pattern written by a Put method, always without the decimal point, so PutSegDP can
        /// add or drop the point on top of it.
        /// </summary>
        byte currentSegPtn = 0;

        /// <summary>
        /// FTDIの読み書き処理で致命的エラーがあったか？
        /// </summary>
        public bool IsFtError { get; private set; }

        public Seg7Ctrl(FTD2XX_NET.FTDI ftdev)
        {
            this.ftdev = ftdev;
            this.currentSegPtn = Segment.SegNull;
            this.IsFtError = false;
        }

        /// <summary>
        /// 数値を表示する
        /// </summary>
        public void PutNum(int num)
        {
            this.currentSegPtn = Segment.GetNumberPattern(num);
            SetPortBits(this.currentSegPtn);
        }

        /// <summary>
        /// AからZまでのアルファベットを点灯(定義がない文字は大文字/小文字を入替)
        /// </summary>
        /// <param name="cc">AからZまでのアルファベットを点灯(定義がない文字は大文字/小文字を入替)</param>
        public void PutChar(char cc)
        {
            this.currentSegPtn = Segment.GetAlphabetPattern(cc);
            SetPortBits(currentSegPtn);
        }

        /// <summary>
        /// 7セグの方で定義されているパターン(A～G)を点灯。
        /// Segment.SegAtoG配列なりSegment.SegAなどのなまえなりを使うこと。
        /// </summary>
        /// <param name="segPtn">A～Gパターン</param>
        public void PutSegPtn(byte segPtn)
        {
            this.currentSegPtn = segPtn;
            SetPortBits(currentSegPtn);
        }

        /// <summary>
        /// DPだけつける。DPはPutNum,PutCharメソッドを使用した後に処置される点に留意。
        /// </summary>
        public void PutSegDP(bool dpOn)
        {
            if (dpOn)
            {
                // The OR result is written but not stored, so currentSegPtn keeps the pattern
                // without the point.
                SetPortBits((byte)(this.currentSegPtn | Segment.SegDP));
            }
            else
            {
                this.SetPortBits(this.currentSegPtn);
            }
        }

        public void BufferClear()
        {
            // Discards both the receive and transmit buffers.
            var ret = ftdev.Purge(FTD2XX_NET.FTDI.FT_PURGE.FT_PURGE_RX | FTD2XX_NET.FTDI.FT_PURGE.FT_PURGE_TX);
            IsFtError = (ret != FTD2XX_NET.FTDI.FT_STATUS.FT_OK);
        }

        public void SetPortBits(byte bits)
        {
            uint numWritten = 0;
            byte[] data = { bits };
            // Sends exactly one byte. With the Segment constants, bit 0 is segment a and bit 7 is
            // the decimal point.
            var ret = ftdev.Write(data, 1, ref numWritten);
            // Overwritten on every call, so a later successful write clears an earlier error flag.
            IsFtError = (ret != FTD2XX_NET.FTDI.FT_STATUS.FT_OK);
        }
    }
}
