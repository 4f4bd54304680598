/*
 * Checks whether a company number is exactly twelve digits; the length check plus the unanchored
 * twelve-digit pattern together require every character to be a digit.
 */
using System.Text.RegularExpressions;

namespace Softdog
{
    public class Common
    {
        /// <summary>
        /// 判断公司编号是否为固定的12位长度
        /// </summary>
        /// <param name="CorporationId"></param>
        /// <returns></returns>
        public static bool IsNumber(string CorporationId)
        {
            // A null argument throws here.
            int length = CorporationId.Length; //对number进行初始化
            Regex r = new Regex(@"\d{12}");
            if (length == 12 && r.IsMatch(CorporationId))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
