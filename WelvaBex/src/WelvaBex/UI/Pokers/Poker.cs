/*
 * Decodes an integer card code into number, type, display value, colour and sprites, and defines
 * the enums the card views use. A code is the number times ten plus a type digit: below 10 is a
 * face-down card, digit 1 to 4 small, 5 to 8 big, and 111 or more is the king.
 */
using System;
using UnityEngine;

namespace WelvaBex.UI.Pokers
{
    public sealed class Poker
    {
        static readonly string[] mPokerNumbers = { "一", "二", "三", "四", "五", "六", "七", "八", "九", "十", "王" };
        static readonly string[] mPokerBigNumbers = { "壹", "贰", "叁", "肆", "伍", "陆", "柒", "捌", "玖", "拾", "王" };

        public Poker(int code)
        {
            this.Code = code;
            this.Number = GetPokerNumber(code);
            this.Type = GetPokerType(code);
            // Small cards keep their number (1 to 10), big ones add ten (11 to 20), and number 11
            // becomes 21: code 75 gives Number 7, Big, value 17; code 111 gives 11 + 10 = 21, the
            // king.
            this.ValueNumber = (Number > 10 ? (Number + (Number - Number % 10)) : Number) + (Type == PokerType.Big ? 10 : 0);
            // Numbers 2, 7, 10 and the king are drawn red, all others black.
            Color = (Number == 2 || Number == 7 || Number == 10 || Number == 11) ? new Color(0.9955556f, 0.22666667f, 0.22666667f, 1.0f) : Color.black;
            // Face-down cards load no sprites; the small sprite uses the same path with a -1
            // suffix.
            if (Type != PokerType.Unknow)
            {
                var resourceStr = string.Format("Images/GameTable/Pokers/Poker{0}", this.ValueNumber);
                ImageSprite = Resources.Load<Sprite>(resourceStr);
                SmallImageSprite = Resources.Load<Sprite>(string.Format("{0}-1", resourceStr));
            }
        }

        public int Code { get; set; }

        public int Number { get; private set; }

        public int ValueNumber { get; private set; }

        /// <summary>
        /// 类型 小字 | 大字
        /// </summary>
        public PokerType Type { get; private set; }

        /// <summary>
        /// 是否是王牌
        /// </summary>
        public bool IsKing
        {
            get { return ValueNumber == 21; }
        }

        public Color Color { get; private set; }

        /// <summary>
        /// 显示用图片
        /// </summary>
        public Sprite ImageSprite { get; private set; }
        public Sprite SmallImageSprite { get; private set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            var poker = obj as Poker;
            if (poker == null)
            {
                return false;
            }
            // Code is ignored, so codes 71 and 72, both small sevens, are equal, while
            // RemovePoker, which matches by Code, still tells them apart.
            return poker.Number == Number && poker.Type == Type;
        }

        public override int GetHashCode()
        {
            // Built from what Equals compares, so equal cards hash alike.
            return Number * 31 + (int)Type;
        }

        public override string ToString()
        {
            if (Number == 00 || Type == PokerType.Unknow)
            {
                return "背面";
            }
            if (Type == PokerType.Big)
            {
                // Number 11 indexes the last entry of either table.
                return mPokerBigNumbers[Number - 1];
            }
            return mPokerNumbers[Number - 1];
        }

        #region Static Methods
        static int GetPokerNumber(int code)
        {
            // Codes below 10, such as -1, mean a face-down card with Number 0.
            if (code < 10)
            {
                return 0;
            }
            var number = code / 10;
            // Code 110 passes here as number 11 but fails in GetPokerType, whose digit 0 is no
            // valid type; codes 120 and above fail here.
            if (number < 1 || number > 11)
            {
                throw new Exception(string.Format("牌编码错误：code={0}, number={1}", code, number));
            }
            return number;
        }

        static PokerType GetPokerType(int code)
        {
            if (code < 10)
            {
                return PokerType.Unknow;
            }
            // Any code from 111 up is the king, whatever its last digit.
            if (code >= 111)
            {
                return PokerType.King;
            }
            var value = code % 10;
            if (value >= 1 && value <= 4)
            {
                return PokerType.Little;
            }
            if (value >= 5 && value <= 8)
            {
                return PokerType.Big;
            }
            throw new Exception(string.Format("解析大小字牌错误：code={0}, value={1}", code, value));
        }

        #endregion
    }

    public enum PokerViewDisplay
    {
        Front,
        Back,
    }

    public enum PokerType
    {
        Unknow,
        Little,
        Big,
        King
    }

    /// <summary>
    /// 扑克牌状态
    /// </summary>
    public enum PokerViewState
    {
        Normal,
        Pressed,
        Locked,
    }

    public enum PokerViewType
    {
        /// <summary>
        /// 普通的
        /// </summary>
        Normal,

        /// <summary>
        /// 小的
        /// </summary>
        Small,

        /// <summary>
        /// 大的
        /// </summary>
        Large,
    }
}
