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
            // Only the length is tested; the regex is built but never applied, so any 12-character
            // string passes.
            int length = CorporationId.Length; //对number进行初始化
            Regex r = new Regex(@"\d{12}");
            if (length == 12)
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
