/*
 * Static string checks and helpers: regex validators for phone numbers, mobile numbers, email,
 * URLs and IPv4 addresses, a check-digit and date validator for 15- and 18-digit ID numbers,
 * character-class tests, a surname-list name test, text cutting and replacement, simple JSON and
 * XML line breaking, and percent-encoding of UTF-8 bytes. The methods share no state; each builds
 * its own Regex or works on its arguments alone. CheckIDCard picks the private CheckIDCard18 or
 * CheckIDCard15 by length; both check digits, a two-digit prefix list and a parsable birth date,
 * and getBirthByIDCard reads the same birth-date positions. ValidateMobile returns false and
 * getBirthByIDCard returns an empty string for null, while most other methods throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace dranovex
{
    /// <summary>
    /// 字符串类
    /// </summary>
    public class string_tool
    {
        /// <summary>
        /// 判断是否为电话号码
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsPhone(string input)
        {
            // Landline form: an optional area code of 2 to 4 digits, either in parentheses or
            // followed by a hyphen, then 7 or 8 digits and an optional hyphenated extension of 3
            // to 4 digits; for example "(010)12345678" and "0755-1234567-123" match.
            string sPattern = "^(\\(\\d{2,4}\\)|\\d{2,4}-)?\\d{7,8}(-\\d{3,4})?$"; //验证固定电话
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(sPattern);
            if (regex.IsMatch(input))
            {
                return true;
            }
            // Tried only when the landline form fails: an optional "+86 " prefix (including its
            // space), then either a landline starting with 0 whose local part starts with 2 to 9,
            // or an 11-digit mobile number starting 13x, 153/156/158/159, 18x, 145 or 147. For
            // example "+86 13812345678" matches here but not above.
            sPattern = "^((\\+86) |)((0[0-9]{2,3}-)?[2-9][0-9]{6,7}(-[0-9]{1,4})?|((13\\d|15[3689]|18[0-9]|14[57])\\d{8}))$"; //验证手机号
            regex = new System.Text.RegularExpressions.Regex(sPattern);
            if (regex.IsMatch(input))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 判断是否为手机号码
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsMobilePhone(string input)
        {
            // Only the shape is checked: a leading 1 and exactly ten more digits, so "10000000000"
            // passes; ValidateMobile is stricter about the second digit.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^1\d{10}$");
            return regex.IsMatch(input);
        }
        /// <summary>
        /// 验证邮箱
        /// </summary>
        /// <param name="str_Email">邮箱字符串</param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsEmail(string str_Email)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(str_Email, @"\w{1,}[@][\w\-]{1,}([.]([\w\-]{1,})){1,3}$");
        }
        /// <summary>
        /// 验证身份证
        /// </summary>
        /// <param name="idNumber">身份证</param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckIDCard(string idNumber)
        {
            // Length alone picks the check: 18 characters go to CheckIDCard18, 15 to
            // CheckIDCard15, anything else is false; a null string throws on Length.
            if (idNumber.Length == 18)
            {
                bool check = CheckIDCard18(idNumber);
                return check;
            }
            else if (idNumber.Length == 15)
            {
                bool check = CheckIDCard15(idNumber);
                return check;
            }
            else
            {
                return false;
            }

        }
        /// <summary>
        /// 将str截取到end_str位置，如果两个end_str都不存在则返回空字符串
        /// </summary>
        /// <param name="_str"></param>
        /// <param name="_end_str1"></param>
        /// <param name="_end_str2"></param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string substr_front(string _str,string _end_str1,string _end_str2)
        {
            string ret = _str;
            // IndexOf with an empty search string returns 0, so an empty end marker counts as
            // found at the start.
            int pos1 = _str.IndexOf(_end_str1);
            int pos2 = _str.IndexOf(_end_str2);
            if(pos1 < 0 && pos2 <0)
			{
                return "";
			}
            // Neither marker is at index 0, so the cut goes before whichever found marker comes
            // first. Example: "abc,def;g" with "," and ";" gives pos1 3 and pos2 7, so the result
            // is "abc".
            if(pos1 != 0 && pos2 !=0)
			{
                // Taken when only the second marker is found or when it comes earlier; equal
                // positions fall to the else branch, which makes the same cut.
                if(pos2 >= 0 && (pos1 < 0 || pos1 > pos2))
				{
                    ret = ret.Substring(0, pos2);
				}
                else
				{
                    ret = ret.Substring(0, pos1);
				}
			}
            else if(pos1 == 0 && pos2 > 0)
			{
                ret = ret.Substring(0, pos2);
			}
            else if(pos1 > 0 && pos2 == 0)
			{
                ret = ret.Substring(0, pos1);
			}
			else
			{
                // Reached when one marker is at index 0 and the other is missing or also at 0, as
                // with two empty markers.
                return "";
			}
            return ret;
        }
        /// <summary>
        /// 从身份证里面得到生日
        /// </summary>
        /// <param name="idNumber">身份证</param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string getBirthByIDCard(string idNumber)
        {
            // Any exception, such as Substring on a string too short for the birth-date positions
            // or Length on null, is printed to the console and turned into an empty string.
            try
            {
                //获取出生日期
                // A 15-digit number holds the birth date as yyMMdd of the 1900s.
                string birthday = (idNumber.Length == 15 ? "19" + idNumber.Substring(6, 6) : idNumber.Substring(6, 8)).Insert(6, "-").Insert(4, "-");
                DateTime time;
                // For 18 digits the eight characters from index 6, such as "19800101", become
                // "1980-01-01"; inserting at 6 before 4 keeps the earlier index valid. A 15-digit
                // "800101" first becomes "19800101". An impossible date such as "1980-02-30" fails
                // the parse and gives an empty string.
                if (!DateTime.TryParse(birthday, out time))
                {
                    return "";
                }
                else
                {
                    return birthday;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception:" + ex.Message + "\nStackTrace" + ex.StackTrace);
                return "";
            }
        }
        /// <summary>
        /// 字符串替换
        /// </summary>
        /// <param name="_str">要替换的字符串</param>
        /// <param name="_flag">标志</param>
        /// <param name="_val">替换后的字符串</param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string str_replace(string _str, string _flag, string _val)
        {
            // string.Replace replaces every occurrence; an empty _flag throws ArgumentException,
            // and a null _val removes the matches.
            return _str.Replace(_flag, _val);
        }
        /// <summary>
        /// 验证18位身份证
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool CheckIDCard18(string b)
        {
            long n = 0;
            // The first 17 characters must parse as a long of at least 10^16, which for 17
            // characters means 17 digits with a nonzero first one. The whole string, with x or X
            // turned into 0, must then also parse, which lets the 18th character be x.
            if (long.TryParse(b.Remove(17), out n) == false
                || n < Math.Pow(10, 16) || long.TryParse(b.Replace('x', '0').Replace('X', '0'), out n) == false)
            {
                return false;
            }
            // Every listed pair is separated by 'x', so a two-digit prefix can match only a whole
            // pair and never straddle two; a prefix not in the list rejects the number.
            string address = "11x22x35x44x53x12x23x36x45x54x13x31x37x46x61x14x32x41x50x62x15x33x42x51x63x21x34x43x52x64x65x71x81x82x91";
            if (address.IndexOf(b.Remove(2)) == -1)
            {
                return false;
            }
            // Characters 6 to 13 hold the birth date as yyyyMMdd; "19800101" becomes "1980-01-01",
            // and an impossible date fails the parse.
            string birth = b.Substring(6, 8).Insert(6, "-").Insert(4, "-");
            DateTime time;
            if (!DateTime.TryParse(birth, out time))
            {
                return false;
            }
            // Check character: each of the first 17 digits is multiplied by the weight at the same
            // index in Wi, the sum is taken modulo 11, and that remainder indexes arrVarifyCode. A
            // remainder of 2, for instance, requires a final "x", matched case-insensitively
            // through ToLower.
            string[] arrVarifyCode = ("1,0,x,9,8,7,6,5,4,3,2").Split(',');
            string[] Wi = ("7,9,10,5,8,4,2,1,6,3,7,9,10,5,8,4,2,1").Split(',');
            char[] Ai = b.Remove(17).ToCharArray();
            int sum = 0;
            for (int i = 0; i < 17; i++)
            {
                sum += int.Parse(Wi[i]) * int.Parse(Ai[i].ToString());
            }
            int y = -1;
            // The quotient is discarded; the sum is never negative, so y is a remainder from 0 to
            // 10 and always indexes one of the 11 codes.
            Math.DivRem(sum, 11, out y);
            if (arrVarifyCode[y] != b.Substring(17, 1).ToLower())
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 验证15位身份证
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool CheckIDCard15(string b)
        {
            long n = 0;
            // A value of at least 10^14 in 15 characters means all 15 are digits and the first is
            // nonzero; this length gets no check-character test.
            if (long.TryParse(b, out n) == false || n < Math.Pow(10, 14))
            {
                return false;
            }
            string address = "11x22x35x44x53x12x23x36x45x54x13x31x37x46x61x14x32x41x50x62x15x33x42x51x63x21x34x43x52x64x65x71x81x82x91";
            // Same prefix list and whole-pair matching as in CheckIDCard18.
            if (address.IndexOf(b.Remove(2)) == -1)
            {
                return false;
            }
            // Characters 6 to 11 are yyMMdd; "800101" becomes "80-01-01", and the two-digit year
            // is left to DateTime.TryParse to interpret.
            string birth = b.Substring(6, 6).Insert(4, "-").Insert(2, "-");
            DateTime time;
            if (!DateTime.TryParse(birth, out time))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// ip验证
        /// </summary>
        /// <param name="strLocalIP"></param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IPCheck(string strLocalIP)
        {
            bool isTrue = false;
            // Starts true and is cleared by any failed check, and it is the return value, so true
            // means the address passed.
            bool isIPConfigIllegal = true;
            System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(@"^([1-9]|[1-9]\d|1\d{2}|2[0-1]\d|22[0-3])(\.(\d|[1-9]\d|1\d{2}|2[0-4]\d|25[0-5])){3}$");
            isTrue = rx.IsMatch(strLocalIP);
            if (isTrue)
            {
                string[] octesStr = strLocalIP.Split(new char[] { '.' });
                int octesInt = octesStr.Length - 1;
                if (3 == octesInt)
                {
                    for (int i = 0; i < octesStr.Length; i++)
                    {
                        if (Convert.ToInt32(octesStr[i]) > 255)
                        {
                            isIPConfigIllegal = false;
                        }
                    }
                }
                else
                {
                    isIPConfigIllegal = false;
                }
            }
            else
            {
                isIPConfigIllegal = false;
            }
            return isIPConfigIllegal;
        }
        /// <summary>
        /// 判断端口是否合法
        /// </summary>
        /// <param name="_port"></param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool checkPort(int _port)
        {
            // Accepts 10 to 65000 inclusive; 9 and 65001 are rejected.
            if(_port < 10 || _port > 65000)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 判断是否为手机号
        /// </summary>
        /// <param name="mobile"></param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool ValidateMobile(string mobile)
        {
            if (string.IsNullOrEmpty(mobile))
            {
                return false;
            }
            // Eleven digits, starting with 1 and with a second digit from 3 to 9: "13812345678"
            // passes, "12812345678" does not.
            return System.Text.RegularExpressions.Regex.IsMatch(mobile, @"^(1[3456789])\d{9}$");
        }
        /// <summary>
        /// 判断固话号码是否合法
        /// </summary>
        /// <param name="str_telephone"></param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsTelephone(string str_telephone)
        {
            // An optional area code of 0 plus two or three digits, with an optional hyphen, then a
            // 7- or 8-digit local number: "010-12345678", "075512345678" and "1234567" pass.
            // Parentheses and extensions are not accepted.
            return System.Text.RegularExpressions.Regex.IsMatch(str_telephone, @"^(0\d{2,3}(\-)?)?\d{7,8}$");
        }

        /// <summary>验证URL地址
        ///  
        /// </summary>
        /// <param name="str_url"></param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsUrl(string str_url)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(str_url, @"^[a-zA-z]+://[^\s]*$");
        }

        /// <summary>
        /// 判断字符串是否都是ASCII字符
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool is_all_ascii(string text)
        {
            // Compares UTF-16 code units against 127, so an empty string gives true and any
            // character above U+007F, including each half of a surrogate pair, gives false.
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] > 127)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 检查是否有低级字符
        /// </summary>
        /// <param name="_str"></param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool low_check_str(string _str)
        {
            //低级管制： \x00-\x08\x0b-\x0c\x0e-\x1f
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"[\x00-\x08\x0b-\x0c\x0e-\x1f]");
            // True when any control character from U+0000 to U+001F is present other than tab
            // (09), line feed (0A) and carriage return (0D); text containing only those three
            // gives false.
            System.Text.RegularExpressions.Match m = regex.Match(_str);

            //判断是否有低级字符
            if (!m.Success)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 检查字符是否是单纯的汉字，单纯的英文，或者单纯的数字
        /// </summary>
        /// <param name="_str"></param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool check_only_exit_chain_str(string _str)
        {
            //判断是否是单纯的汉字、英文或数字
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^[a-zA-Z\n\r\t]+$|^[0-9]+$|^[\u4e00-\u9fa5]+$");
            // The three alternatives are anchored separately, so the whole string must be ASCII
            // letters (tab, CR and LF also allowed there), or only digits, or only characters in
            // U+4E00 to U+9FA5. "abc" and "123" pass; "abc123" and the empty string fail.
            System.Text.RegularExpressions.Match m = regex.Match(_str);

            if (!m.Success)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 检查高级字符
        /// </summary>
        /// <param name="_str"></param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool high_check_str(string _str)
        {
            //禁止的字符集
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"[^ `~!@#$%^&()_=+|{};':/.,\[\]\-A-Za-z0-9-\t\r\n]");
            // The class is negated, so a match is a character outside the allowed set of space,
            // the listed punctuation, ASCII letters, digits, tab, CR and LF. True therefore means
            // such a character is present: "a*b" and "a<b" give true, "a-b_c" gives false.
            System.Text.RegularExpressions.Match m = regex.Match(_str);

            //判断是否有禁止字符
            if (!m.Success)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 判断是否是2--4个中文汉字的名字
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool check_surname(string str)
        {
            string name = str;
            // Only the first UTF-16 character is looked up; an empty string makes Substring throw.
            str = name.Substring(0, 1);
            string surname = "赵钱孙李周吴郑王冯陈褚卫蒋沈韩杨朱秦尤许何吕施张孔曹严华金魏陶姜戚谢邹喻柏水窦章云苏潘葛奚范彭郎鲁韦昌马苗凤花方俞任袁柳酆鲍史唐费廉岑薛雷贺倪汤滕殷罗毕郝邬安常乐于时傅皮卞齐康伍余元卜顾孟平黄和穆萧尹姚邵堪汪祁毛禹狄米贝明臧计伏成戴谈宋茅庞熊纪舒屈项祝董梁杜阮蓝闵席季麻强贾路娄危江童颜郭梅盛林刁钟徐邱骆高夏蔡田樊胡凌霍虞万支柯昝管卢莫经房裘缪干解应宗丁宣贲邓郁单杭洪包诸左石崔吉钮龚程嵇邢滑裴陆荣翁荀羊于惠甄曲家封芮羿储靳汲邴糜松井段富巫乌焦巴弓牧隗山谷车侯宓蓬全郗班仰秋仲伊宫宁仇栾暴甘钭厉戎祖武符刘景詹束龙叶幸司韶郜黎蓟薄印宿白怀蒲邰从鄂索咸籍赖卓蔺屠蒙池乔阴鬱胥能苍双闻莘党翟谭贡劳逄姬申扶堵冉宰郦雍郤璩桑桂濮牛寿通边扈燕冀浦尚农温别庄晏柴瞿阎充慕连茹习宦艾鱼容向古易慎戈廖庚终暨居衡步都耿满弘匡国文寇广禄阙东欧殳沃利蔚越夔隆师巩厍聂晁勾敖融冷訾辛阚那简饶空曾毋沙乜养鞠须丰巢关蒯相查后荆红游竺权逯盖益桓公仉督岳帅缑亢况后有琴归海墨哈谯笪年爱阳佟商牟佘佴伯赏墨哈谯篁年爱阳北皇少公慈淳河南海慕易池禄尉迟濮菜吐蕃香穰訾晋鄱簇扬";

            // A character found anywhere in the list string passes this step.
            int pos = surname.IndexOf(str);
            if (pos == -1)
            {
                return false;
            }
            // A lone surname is rejected, and the regex then limits the full name to 2 to 4
            // Chinese characters in total.
            if (name.Length == 1)
            {
                return false;
            }
            string pattern = "^[\u4E00-\u9FA5]{2,4}$";
            // Letters, digits or spaces anywhere in the name fail here, even after a listed first
            // character.
            return System.Text.RegularExpressions.Regex.IsMatch(name, pattern);
        }
        /// <summary>
        /// 美化json结构
        /// </summary>
        /// <param name="_json"></param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string json_format(string _json)
        {
            // start to end marks the text not yet copied; after its increment end is always i + 1,
            // so each emitted piece ends just after the current character.
            string ret = "";
            int start = 0;
            int end = 0;
            char[] chars = _json.ToCharArray();
            string ident = "";
            string ident_step = "    ";
            for (int i = 0; i < chars.Length; i++)
            {
                end++;
                // Only braces, brackets and commas split the text; every other character stays in
                // the pending segment.
                if (chars[i] != '{' && chars[i] != '}' && chars[i] != ',' && chars[i] != '[' && chars[i] != ']')
                {
                    continue;
                }
                if (chars[i] == ',')
                {
                    ret = ret + ident;
                    // The segment includes its comma and is written at the current indent. The
                    // line breaks only when the next character is a quote, } or ], so in "[1,2]"
                    // both values share one line.
                    ret += _json.Substring(start, end - start);
                    // A comma as the last character has no next character to look at.
                    if (i < chars.Length - 1 && (chars[i + 1] == '"' || chars[i + 1] == '}' || chars[i + 1] == ']'))
                    {
                        ret += "\n";
                    }
                }
                else
                {
                    // len leaves out the bracket itself, which is written separately below, after
                    // the indent.
                    int len = end - start;
                    len--;
                    if (len > 0)
                    {
                        ret = ret + ident;
                        ret += _json.Substring(start, len);
                    }
                    // There is no newline before a bracket at index 0, so the output does not
                    // start with a blank line.
                    if (i > 0)
                    {
                        ret += "\n";
                    }
                    if (chars[i] == '}' || chars[i] == ']')
                    {
                        // Closing brackets shrink the indent by one four-space step, never below
                        // empty, before being written; opening brackets are written at the current
                        // indent and then deepen it.
                        if (ident.Length > ident_step.Length)
                        {
                            ident = ident.Substring(0, ident.Length - ident_step.Length);
                        }
                        else
                        {
                            ident = "";
                        }

                        ret += ident;
                    }
                    else
                    {
                        ret += ident;
                        ident += ident_step;
                    }
                    ret = ret + chars[i];
                    ret += "\n";
                }
                // Trace for {"a":1,"b":2}: the output lines are {, then "a":1, and "b":2, each
                // indented four spaces, then }, followed by a trailing newline.
                start = end;
            }
            // Text after the last structural character is appended without indent or newline.
            if (start != end)
            {
                ret += _json.Substring(start, end - start);
            }
            return ret;
        }
        /// <summary>
        /// xml格式美化
        /// </summary>
        /// <param name="_xml"></param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string xml_format(string _xml)
        {
            string ret = "";
            int start = 0;
            int end = 0;
            char[] chars = _xml.ToCharArray();
            string ident = "";
            // Set when a '>' is directly followed by '<'; only then is the pending text flushed as
            // one line, so text between tags stays with its tags.
            bool is_next_right = false;
            for (int i = 0; i < chars.Length; i++)
            {
                end++;
                if (chars[i] == '>')
                {
                    if (i + 1 < chars.Length)
                    {
                        if (chars[i + 1] == '<')
                        {
                            is_next_right = true;
                        }
                    }
                    if (chars[i] == '>')
                    {
                        if (is_next_right)
                        {
                            is_next_right = false;
                            // ident stays empty in this method, so lines are not indented.
                            // Example: "<a><b>x</b></a>" becomes "<a>", "<b>x</b>" and "</a>" on
                            // three lines, the last without a trailing newline.
                            ret = ret + ident;
                            ret += _xml.Substring(start, end - start);
                            ret += "\n";
                            start = end;
                        }
                    }
                }
            }
            if (start != end)
            {
                ret += _xml.Substring(start, end - start);
            }
            return ret;
        }
        /// <summary>
        /// url编码
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string UrlEncode(string str)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Every UTF-8 byte is escaped, letters and digits included: "A" gives "%41", "é" gives
            // "%c3%a9", and a byte below 16, such as a line feed, is padded to "%0a".
            // Convert.ToString with base 16 gives lowercase hex digits.
            byte[] byStr = System.Text.Encoding.UTF8.GetBytes(str);
            for (int i = 0; i < byStr.Length; i++)
            {
                sb.Append(@"%" + Convert.ToString(byStr[i], 16).PadLeft(2, '0'));
            }
            return (sb.ToString());
        }
    }
}
