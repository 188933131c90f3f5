/*
 * Formats a byte count as a number in a chosen unit from B up to PB, using powers of 1024.
 * SmartByteLengthToStringWithoutCarry picks the unit whose range, from 1024^(i-1) up to just below
 * 1024^i, holds the value, uses PB for anything from 1024^5 up, and passes that unit to
 * ByteLengthToString with the unit string always added.
 */
using System;

namespace ZENSANOR.PublicOperation.ToStringHelper
{
    public class ByteLengthToStringHelper
    {
        /// <summary>
        /// 字节单位
        /// </summary>
        public enum SizeUnit
        {
            /// <summary>
            /// 字节
            /// </summary>
            B = 1,
            /// <summary>
            /// 千字节
            /// </summary>
            KB,
            /// <summary>
            /// 兆字节
            /// </summary>
            MB,
            /// <summary>
            /// 吉字节
            /// </summary>
            GB,
            /// <summary>
            /// 太字节
            /// </summary>
            TB,
            /// <summary>
            /// 拍字节(已经算是巨大数据了)
            /// </summary>
            PB,
        }

        /// <summary>
        /// 将字节长度转换为指定单位的字符串
        /// </summary>
        /// <param name="byteLength">字节长度</param>
        /// <param name="unit">指定单位</param>
        /// <param name="UseComma">是否使用千分位分割符号</param>
        /// <param name="Decimal">小数位数</param>
        /// <param name="AddUnitString">是否添加单位字符串</param>
        /// <param name="UnitStringHasSpace">添加单位字符串时，是否包含单位和数值之间的空格</param>
        /// <param name="UnitStringLower">是否添加小写的单位字符串</param>
        /// <param name="AbbreviationUnitString">是否添使用单位字符串缩写</param>
        /// <returns>对应单位的数值字符串</returns>
        public static string ByteLengthToString(long byteLength, SizeUnit unit, bool UseComma = true, int Decimal = 2,
                                                bool AddUnitString = true, bool UnitStringHasSpace = true, bool UnitStringLower = false, bool AbbreviationUnitString = false)
        {
            // 数值
            string result = "";
            // 部分使用的字符串格式
            string valueFormat = UseComma ? "N" : "F";
            // Appends the decimal count to form a standard numeric format: N2 groups thousands and
            // F2 does not, and both follow the current culture.
            valueFormat += Decimal;
            // 特殊处理 0 值
            if (byteLength == 0)
            {
                // Zero becomes a plain 0 with no decimals, so 0 bytes in KB reads "0 KB" and not
                // "0.00 KB".
                result = "0";
            }
            else
            {
                if (unit == SizeUnit.B)
                {
                    result = byteLength.ToString(valueFormat);
                }
                else
                {
                    // The divisor is 1024 raised to one less than the unit's value: KB (2) divides
                    // by 1024 and MB (3) by 1048576, so 1536 bytes in KB with the defaults gives
                    // 1.50.
                    double divis = Math.Pow(1024, (int)unit - 1);
                    result = (byteLength / divis).ToString(valueFormat);
                }
            }
            // 单位
            if (AddUnitString)
            {
                // The enum member name supplies the unit text, so renaming a member changes the
                // output. With abbreviation turned on, the last character of the result is
                // dropped, which turns "1.50 KB" into "1.50 K"; B is left whole.
                string unitString = Enum.GetName(typeof(SizeUnit), unit);
                // 使用的单位字符串
                unitString = UnitStringLower ? unitString.ToLower() : unitString;
                // 是否在数值和单位之间添加空格
                unitString = UnitStringHasSpace ? (" " + unitString) : unitString;
                // 添加单位字符串
                result += unitString;
                // 缩短单位字符串
                if (AbbreviationUnitString && unit != SizeUnit.B)
                    result = result.Substring(0, result.Length - 1);
            }
            // 返回
            return result;
        }

        /// <summary>
        /// 将字节长度转换为指定单位的字符串
        /// </summary>
        /// <param name="byteLength">字节长度</param>
        /// <param name="UseComma">是否使用千分位分割符号</param>
        /// <param name="Decimal">小数位数</param>
        /// <param name="UnitStringHasSpace">添加单位字符串时，是否包含单位和数值之间的空格</param>
        /// <param name="UnitStringLower">是否添加小写的单位字符串</param>
        /// <param name="AbbreviationUnitString">是否添使用单位字符串缩写</param>
        /// <returns>对应单位的数值字符串</returns>
        public static string SmartByteLengthToStringWithoutCarry(long byteLength, bool UseComma = true, int Decimal = 2,
                                                bool UnitStringHasSpace = true, bool UnitStringLower = false, bool AbbreviationUnitString = false)
        {
            SizeUnit unit = SizeUnit.B;
            // Values of 1024^6 and above would let the loop finish without finding a unit, so they
            // are set to PB here.
            if (byteLength >= Math.Pow(1024, 6))
            {
                unit = SizeUnit.PB;
            }
            else
            {
                // Takes the first i for which byteLength < 1024^i. For 1536, the test fails at i=1
                // (1024) and passes at i=2, giving KB; 500, 0 and negative values stop at i=1,
                // giving B.
                for (int i = 1; i <= 6; i++)
                {
                    if (byteLength < Math.Pow(1024, i))
                    {
                        unit = (SizeUnit)i;
                        break;
                    }
                }
            }
            return ByteLengthToString(byteLength, unit, UseComma, Decimal, true, UnitStringHasSpace, UnitStringLower, AbbreviationUnitString);
        }
    }
}
