namespace FT232Seg7Lib1
{
    /// <summary>
    /// 7segのビットと文字列に関するラッパー等
    /// </summary>
    public struct Segment
    {
        /// <summary>
        /// 7segのbit定義<br />
        /// Bit n of the port byte drives one segment pin, so each constant is a single bit and they
        /// can be OR-ed together; SegA|SegB|SegC|SegF gives 0x27, the pattern for "7".
        /// </summary>
        public const byte SegA = 1;        // D0  ───  a
        public const byte SegB = 2;        // D1 |    |b
        public const byte SegC = 4;        // D2  ───  g
        public const byte SegD = 8;        // D3 |    |c
        public const byte SegE = 16;       // D4  ───  d
        public const byte SegF = 32;       // D5       * DP
        public const byte SegG = 64;       // D6
        public const byte SegDP = 128;     // D7

        /// <summary>
        /// Writing this value turns every segment and the decimal point off.
        /// </summary>
        public const byte SegNull = 0;     // すべてOFF

        // A〜Gの配列
        public static readonly byte[] SegAtoG = { SegA, SegB, SegC, SegD, SegE, SegF, SegG };

        /// <summary>
        /// 数字定義<br />
        /// 文字列は左から DP, g, f, e, d, c, b, a の順(bit7～bit0)の点灯パターン。
        /// </summary>
        private const string BITS_NULL = "00000000";                // b0000 0000
        /// <summary>
        /// Indexed directly by the digit, so the entries must stay in order 0 to 9; "01011011" for
        /// 2 becomes 0x5B, lighting a, b, d, e and g.
        /// </summary>
        private static readonly string[] DefNumber = {
            "00111111",     // 0
            "00000110",     // 1
            "01011011",     // 2
            "01001111",     // 3
            "01100110",     // 4
            "01101101",     // 5
            "01111101",     // 6
            "00100111",     // 7
            "01111111",     // 8
            "01101111",     // 9
        };

        /// <summary>
        /// アルファベット定義<br />
        /// 数字定義と同じ文法だけど、配列インデックスは文字コードから'A'(小文字は'a')を引いた値を使うこと。
        /// </summary>
        private static readonly string[] DefUpperCase = {
            // ↓ A=65
            "01110111",    // b0100 0001  A
            BITS_NULL,     // b0100 0010  B
            "00111001",    // b0100 0011  C
            BITS_NULL,     // b0100 0100  D
            "01111001",    // b0100 0101  E
            "01110001",    // b0100 0110  F
            "00111101",    // b0100 0111  G
            "01110110",    // b0100 1000  H
            "00110000",    // b0100 1001  I
            "00011110",    // b0100 1010  J
            "01110101",    // b0100 1011  K
            "00111000",    // b0100 1100  L
            "00110111",    // b0100 1101  M
            BITS_NULL,     // b0100 1110  N
            "00111111",    // b0100 1111  O
            "01110011",    // b0101 0000  P
            "00111011",    // b0101 0001  Q
            BITS_NULL,     // b0101 0010  R
            "01101101",    // b0101 0011  S
            "00110001",    // b0101 0100  T
            "00111110",    // b0101 0101  U
            "01110010",    // b0101 0110  V
            "01111110",    // b0101 0111  W
            "01100100",    // b0101 1000  X
            "01101110",    // b0101 1001  Y
            "00011011",    // b0101 1010  Z
        };
        /// <summary>
        /// Holds exactly 26 entries, one per letter, so any letter from a to z indexes inside the
        /// array; entries left as BITS_NULL fall back to the upper-case table.
        /// </summary>
        private static readonly string[] DefLowerCase = {
            "01011111",    // b0110 0001  a
            "01111100",    // b0110 0010  b
            "01011000",    // b0110 0011  c
            "01011110",    // b0110 0100  d
            "01111011",    // b0110 0101  e
            BITS_NULL,     // b0110 0110
            BITS_NULL,     // b0110 0111
            "01110100",    // b0110 1000  h
            "00010000",    // b0110 1001  i
            "00001110",    // b0110 1010  j
            BITS_NULL,     // b0110 1011
            "00110000",    // b0110 1100  l
            BITS_NULL,     // b0110 1101
            "01010100",    // b0110 1110  n
            "01011100",    // b0110 1111  o
            BITS_NULL,     // b0111 0000
            "01100111",    // b0111 0001  q
            "01010000",    // b0111 0010  r
            BITS_NULL,     // b0111 0011
            "01111000",    // b0111 0100  t
            "00011100",    // b0111 0101  u
            BITS_NULL,     // b0111 0110
            BITS_NULL,     // b0111 0111
            BITS_NULL,     // b0111 1000
            BITS_NULL,     // b0111 1001
            BITS_NULL,     // b0111 1010
        };

        /// <summary>
        /// 数値から7segパターンを取り出す。
        /// </summary>
        /// <param name="num">0～9</param>
        /// <returns>0～9の場合はそのbitパターン。それ以外はすべて消灯(Segment.SegNull)。</returns>
        public static byte GetNumberPattern(int num)
        {
            // Negative or multi-digit values blank the display instead of indexing past the array.
            if (num < 0 || 9 < num)
            {
                return SegNull;
            }

            string bits = DefNumber[num];
            return BitStringToByte(bits);
        }

        /// <summary>
        /// アルファベットから数値パターンを取り出す。
        /// </summary>
        /// <param name="cc">文字。'a'～'Z'。その他の文字はすべて0</param>
        /// <returns>'a'～'Z'の文字の定義パターン。定義がない場合は消灯(Segment.SegNull)</returns>
        public static byte GetAlphabetPattern(char cc)
        {
            // Characters outside A-Z and a-z keep this blank pattern and come out as 0.
            string bits = BITS_NULL;

            if ('A' <= cc && cc <= 'Z')
            {
                // 'A' maps to index 0, so 'C' (67) gives 2.
                int code = cc - 'A';
                bits = DefUpperCase[code];

                // 定義がない場合は小文字に入替
                if (bits == BITS_NULL)
                {
                    // Both tables have 26 entries, so the same index is valid here; if neither
                    // case defines the letter, the result stays blank.
                    bits = DefLowerCase[code];
                }
            }
            else if ('a' <= cc && cc <= 'z')
            {
                int code = cc - 'a';
                bits = DefLowerCase[code];

                // 定義がない場合は大文字に入替
                if (bits == BITS_NULL)
                {
                    // 'f' has no lower-case shape and takes the upper-case F pattern "01110001",
                    // which is 0x71.
                    bits = DefUpperCase[code];
                }
            }

            return BitStringToByte(bits);
        }

        /// <summary>
        /// ビットパターンを表している文字列("01110100"といった定義)をバイト値に変換する。
        /// </summary>
        /// <param name="bits">ビットパターンを表している文字列。"10010000"のような値。</param>
        /// <returns>オリジナルのビットパターン文字列のバイト値。変換に失敗したら0</returns>
        public static byte BitStringToByte(string bits)
        {
            int val = 0;
            try
            {
                for (int i = 0; i < 8; i++)
                {
                    // Reads left to right, most significant bit first, so "00000110" becomes 6;
                    // any character other than '0' counts as a 1.
                    val = (val << 1) | ((bits[i] == '0') ? 0 : 1);
                }
            }
            catch
            {
                // A null string or one shorter than 8 characters throws during indexing and yields
                // 0, which blanks the display.
                val = 0;
            }
            return (byte)val;
        }
    }
}
