/*
 * Describes one station by its ID string, name and prefecture number, and builds the address of
 * that station's 10-minute observation page for a given day. The constructor picks an address
 * prefix once from the numeric ID, and GetURL_10min later appends query parameters to it. The two
 * parsing helpers read prec_no and block_no back out of such an address and fall back to 0.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace AmedasDownloader4Cmd
{
    public class Amedas
    {
        /// <summary>
        /// アメダス情報を格納する構造体
        /// </summary>
        /// <remarks>
        /// ID: [String]アメダスの識別ID(5桁の数字)
        /// name: [String]アメダスの名称(ローマ字)
        /// precNo: [Int]県情報
        /// </remarks>
        public struct Node
        {
            public string ID;
            public string name;
            public int precNo;
            /// <summary>
            /// Address prefix ending in prec_no=, chosen in the constructor; a default-constructed
            /// Node leaves it null, which string.Concat treats as empty.
            /// </summary>
            private string url_body;
            
            /// <summary>
            /// 10分毎観測値のアドレスを返す
            /// </summary>
            /// <param name="t">取得する日付</param>
            /// <returns>アドレス</returns>
            public object GetURL_10min(DateTime t)
            {
                // Month and day are zero-padded but precNo is not: precNo 4, ID 47662, month 3,
                // day 5 give ...prec_no=4&block_no=47662&year=<year>&month=03&day=05&view=.
                string[] s = {url_body, precNo.ToString(), "&block_no=", ID, "&year=",
                              t.Year.ToString(), "&month=", t.Month.ToString("00"), 
                              "&day=", t.Day.ToString("00"), "&view="
                             };
                return string.Concat(s); 
            }
            /// <summary>
            /// アドレスからアメダスのIDを取得する
            /// </summary>
            /// <param name="url">アドレス</param>
            /// <returns>ID</returns>
            public int GetAmedasId(string url)
            {
                int id = 0;
                bool b = false;
                
                Regex reg = new Regex("block_no=\\d+", RegexOptions.IgnoreCase);
                
                var amedasId = reg.Match(url);
                if(amedasId.Success)
                    b = int.TryParse(amedasId.Value.Split('=')[1], out id);
                
                // TryParse fails on a missing parameter or on a digit run too long for int, and
                // the result falls back to 0; prec_no=44&block_no=47662 yields 47662 here and 44
                // in GetPrecNo.
                if(!b) id = 0;
                return id;
            }
            /// <summary>
            /// アドレスから県情報を取得する
            /// </summary>
            /// <param name="url">アドレス</param>
            /// <returns>県情報</returns>
            public int GetPrecNo(string url)
            {
                int id = 0;
                var b = false;
                var reg = new Regex("prec_no=\\d+", RegexOptions.IgnoreCase);
                var precNo = reg.Match(url);
                if (precNo.Success)
                    b = int.TryParse(precNo.Value.Split('=')[1], out id);

                if(!b) id = 0;
                return id;
            }
            /// <summary>
            /// メインコンストラクタ１
            /// </summary>
            /// <param name="_ID">[ByRef]アメダスの識別ID(5桁の数字)</param>
            /// <param name="_name">[ByVal]アメダスの名称(ローマ字)</param>
            /// <param name="_precNo">[ByVal]県情報</param>
            public Node(ref string _ID, string _name, int _precNo)
            {
                //初期化
                ID = _ID;
                name = _name;
                precNo = _precNo;
                // IDs below 10000 get the first prefix and all others the second: "0363" parses to
                // 363 and takes the first, while "47662" takes the second. A non-numeric or
                // overlong ID throws here.
                if (int.Parse(_ID) < 10000)
                    url_body = "http://www.data.jma.go.jp/obd/stats/etrn/view/10min_a1.php?prec_no=";
                else
                {
                    url_body = "http://www.data.jma.go.jp/obd/stats/etrn/view/10min_s1.php?prec_no=";
                }
            }
        }
    }
}
