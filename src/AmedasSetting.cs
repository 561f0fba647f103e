/*
 * Loads the station list and the download settings from two files when constructed, then answers
 * queries by target index: station details, download address, output folders and file names. The
 * constructor joins the two files: stations are keyed by their block number string, targets naming
 * no known station are dropped, and amedasNode is filled in the same order as info.targetList, so
 * one index addresses both. Each indexed method checks IsOpen and the index range, and returns an
 * empty string or a default Node instead of throwing.
 */
using System;
using System.IO;
using System.Collections;
using System.Text.RegularExpressions;
using System.Linq;
using System.Text;


namespace AmedasDownloader4Cmd
{
    /// <summary>
    /// AmedasDownloader全体の設定と機能を持つクラス
    /// </summary>
    public partial class AmedasSetting
    {
        /// <summary>
        /// Both input files and both output roots are relative paths, so they resolve against the
        /// process's current directory.
        /// </summary>
        private readonly string AMEDAS_LIST = "AMEDAS list.csv";
        private readonly string SETTING_LIST = "AMEDAS.ini";
        private readonly string RAW_DATA_SAVE_DIR = "Raw HTML";
        private readonly string PROCESSED_DATA_SAVE_DIR = "Processed HTML";

        /// <summary>
        /// Set only when both files load and a start and a stop date are found; the public members
        /// gate on it.
        /// </summary>
        private bool _isOpen;
        /// <summary>
        /// Parallel to info.targetList after the constructor filters it: amedasNode[i] is the
        /// station for targetList[i].
        /// </summary>
        private Amedas.Node[] amedasNode;

        /// <summary>
        /// 取得設定を格納する構造体
        /// </summary>
        /// <remarks>
        /// startDate: [DateTime]データ取得開始日
        /// stopDate : [DateTime]データ取得終了日
        /// </remarks>
        private struct setting
        {
            public DateTime startDate, stopDate;
            public string[] targetList;
        }
        private setting info;

        /// <summary>
        /// AmedasSettingでの取得設定が正しく読み込まれているのかを返す
        /// </summary>
        public bool IsOpen
        {
            get { return _isOpen; }
        }
        /// <summary>
        /// AmedasSetting(取得対象地点)の全長を返す
        /// </summary>
        public int Length
        {
            get {
                // Returning 0 when not open lets callers evaluate IsOpen & Length > i & i >= 0
                // without short-circuiting, and still never read the unset targetList.
                if (this.IsOpen) return this.info.targetList.Length;
                else { return 0; }
            }
        }
        /// <summary>
        /// AmedasSettingから取得開始時刻を返す
        /// </summary>
        public DateTime StartDate
        {
            get
            {
                if (this.IsOpen) return this.info.startDate;
                else { return DateTime.MinValue; }
            }
        }
        /// <summary>
        /// AmedasSettingから取得終了時刻を返す
        /// </summary>
        public DateTime StopDate
        {
            get
            {
                if (this.IsOpen) return this.info.stopDate;
                else { return DateTime.MinValue; }
            }
        }

        /// <summary>
        /// アメダスの情報を取得する
        /// </summary>
        /// <param name="i">アメダスの要素番号</param>
        /// <returns>指定したアメダスの情報</returns>
        public Amedas.Node GetInformation(int i)
        {
            var node = new Amedas.Node();

            // An index outside 0..Length-1, or a closed setting, yields a default Node whose
            // fields are null or 0.
            if (this.IsOpen & this.Length > i & i >= 0)
                 node = this.amedasNode[i];
                
            return node;
        }

        /// <summary>
        /// 生データ保存フォルダを作成する
        /// </summary>
        /// <param name="day">取得する日付</param>
        /// <param name="i">取得対象地点の要素番号</param>
        /// <returns>設定が読み込まれていないか要素番号が範囲外の場合は""を返す。それ以外は作成したフォルダまでのパスを返す</returns>
        public string CreateDirectory4rawHtmls(DateTime day, int i)
        {
            var amedas_dir = "";

            if (this.IsOpen & this.Length > i & i >= 0)
            {

                var node = this.amedasNode[i];

                // ID 47662 named Abc in year 2012 gives Raw HTML/47662_Abc/2012, so each station
                // gets one subfolder per year.
                string[] s = {RAW_DATA_SAVE_DIR , "/" , node.ID.ToString() , "_" , node.name , "/" ,
                          day.Year.ToString()};

                amedas_dir = string.Concat(s);

                // CreateDirectory also builds missing parent folders, so the first call for a
                // station creates the whole chain.
                if (!Directory.Exists(amedas_dir))
                    Directory.CreateDirectory(amedas_dir);
            }
            return amedas_dir;
        }

        /// <summary>
        /// 加工データ保存フォルダを作成する
        /// </summary>
        /// <param name="day">取得する日付</param>
        /// <param name="i">取得対象地点の要素番号</param>
        /// <returns>設定が読み込まれていないか要素番号が範囲外の場合は""を返す。それ以外は作成したフォルダまでのパスを返す</returns>
        public string CreateDirectory4processedHtmls(DateTime day, int i)
        {
            var amedas_dir = "";

            if (this.IsOpen & this.Length > i & i >= 0)
            {
                var node = this.amedasNode[i];

                // Same layout as the raw folder but under the processed root, so both trees share
                // station and year subfolders.
                string[] s = {PROCESSED_DATA_SAVE_DIR , "/" , node.ID.ToString() , "_" , node.name , "/" ,
                          day.Year.ToString()};

                amedas_dir = string.Concat(s);

                if (!Directory.Exists(amedas_dir))
                    Directory.CreateDirectory(amedas_dir);
            }
            return amedas_dir;
        }
        
        /// <summary>
        /// アドレスを作成するメソッド
        /// </summary>
        /// <param name="t">ダウンロードを行う時刻</param>
        /// <param name="i">取得対象地点の要素番号</param>
        /// <returns>アドレスを返す</returns>
        /// <remarks>失敗した場合はアドレスを返さない</remarks>
        public object GetURL_10min(DateTime t, int i)
        {
            var s = "";
            if (this.IsOpen & Length > i & i >= 0)
                s = this.amedasNode[i].GetURL_10min(t).ToString();
            return s;
        }

        /// <summary>
        /// 現在の情報からhtmlファイル名を作成する
        /// </summary>
        /// <param name="t">ダウンロードを行う時刻</param>
        /// <param name="i">取得対象地点の要素番号</param>
        /// <returns>ファイル名</returns>
        public object GetFileName4Html(DateTime t, int i)
        {
            var fileName = "";
            if (this.IsOpen & this.Length > i & i >= 0)
            {
                Amedas.Node node = this.amedasNode[i];
                // ID 47662, name Abc, month 3 and day 5 give 47662_Abc_<year>_03_05.html, one file
                // per station and day; GetFileName4Process differs only in the extension.
                string[] s = {node.ID.ToString(), "_" , node.name , "_" , 
                              t.Year.ToString() , "_" , t.ToString("MM") , "_" , 
                              t.ToString("dd") , ".html" };
                fileName = string.Concat(s);
            }
            return fileName;
        }
        /// <summary>
        /// 現在の情報からcsvファイル名を作成する
        /// </summary>
        /// <param name="t">ダウンロードを行う時刻</param>
        /// <param name="i">取得対象地点の要素番号</param>
        /// <returns>ファイル名</returns>
        public object GetFileName4Process(DateTime t, int i)
        {
            var fileName = "";
            if (this.IsOpen & this.Length > i & i >= 0)
            {
                Amedas.Node node = this.amedasNode[i];
                string[] s = {node.ID.ToString(), "_" , node.name , "_" , 
                              t.Year.ToString() , "_" , t.ToString("MM") , "_" , 
                              t.ToString("dd") , ".csv" };
                fileName = string.Concat(s);
            }
            return fileName;
        }
        
        /// <summary>
        /// アメダスリストの読み込みを行う
        /// </summary>
        /// <param name="hs">アメダスリスト</param>
        /// <returns>成否を返す</returns>
        private bool GetAmedasList(ref Hashtable hs)
        {
            var b = false;
            if (System.IO.File.Exists(this.AMEDAS_LIST))
            {
                // Success means only that the file exists; a file with no matching lines still
                // returns true with an empty table, and every target is then filtered out.
                b = true;

                using(StreamReader sr = new StreamReader(this.AMEDAS_LIST, System.Text.Encoding.UTF8))
                {
                    // Each record is a two-digit prefecture number, a block number and a
                    // word-character name, separated by commas or tabs, as in 44,47662,Abc; a name
                    // containing a space is cut at the space.
                    Regex reg = new Regex(@"(?<prec_no>\d{2})(,|\t)(?<block_no>\d+)(,|\t)(?<name>\w+)"
                                         ,RegexOptions.IgnoreCase);
                    while(!sr.EndOfStream)
                    {
                        var line = sr.ReadLine();
                        var m = reg.Match(line);
                        // NextMatch lets one line hold several records.
                        while(m.Success)
                        {
                            var name = m.Groups["name"].Value;
                            var no = m.Groups["block_no"].Value;
                            var p = int.Parse(m.Groups["prec_no"].Value);
                            // Indexing by block number means a repeated block number keeps the
                            // last record read.
                            hs[no] = new Amedas.Node(ref no, name, p);
                            m = m.NextMatch();
                        }
                    
                    }
                }
            }
            else
            {
                Console.WriteLine("アメダスリストエラー");
            }
            return b;
        }
        /// <summary>
        /// 取得設定の読み込みを行う
        /// </summary>
        /// <param name="b">取得設定</param>
        /// <returns>成否を返す</returns>
        private bool GetTargetList(ref setting b)
        {
            // Both dates are needed for success, but targets are optional, so a file without
            // target lines succeeds with nothing to download.
            bool hasStart = false, hasStop = false;
            var targets = new System.Collections.Generic.List<string>();
            if (System.IO.File.Exists(this.SETTING_LIST))
            {
                using(StreamReader sr = new StreamReader(this.SETTING_LIST, System.Text.Encoding.UTF8))
                {
                    // "start=2012/03/05", "stop=2012/03/06", "target=47662" の形の行を読み、
                    // 一致しない行は読み飛ばす。targetはアメダスリストの地点番号と同じ文字列のまま使う。
                    Regex reg = new Regex(@"^\s*(?<key>start|stop|target)\s*=\s*(?<value>\S+)"
                                         ,RegexOptions.IgnoreCase);
                    while(!sr.EndOfStream)
                    {
                        var m = reg.Match(sr.ReadLine());
                        if (!m.Success) continue;
                        // Keys match case-insensitively and are lowercased here, so the
                        // comparisons below see only start, stop or target.
                        var key = m.Groups["key"].Value.ToLowerInvariant();
                        var value = m.Groups["value"].Value;
                        DateTime d;
                        // A start or stop value not in year/month/day form is skipped, and a later
                        // valid line with the same key overwrites an earlier one.
                        if (key == "target")
                            targets.Add(value);
                        else if (DateTime.TryParseExact(value, "yyyy/M/d", System.Globalization.CultureInfo.InvariantCulture,
                                                        System.Globalization.DateTimeStyles.None, out d))
                        {
                            if (key == "start") { b.startDate = d; hasStart = true; }
                            else { b.stopDate = d; hasStop = true; }
                        }
                    }
                }
            }
            // Assigned even when the file is missing, so targetList is never null after this call.
            b.targetList = targets.ToArray();
            var ok = hasStart & hasStop;
            if (!ok)
                Console.WriteLine("設定ファイルエラー");
            return ok;
        }
        /// <summary>
        /// 読み込みを行うメソッド
        /// </summary>
        public AmedasSetting()
        {
            //初期化
            this._isOpen = false;
            Hashtable hs = new Hashtable();
            
            //読み込み処理
            
            var b = new setting();
            // The non-short-circuit & runs both loaders, so each file's error message is printed
            // even when the other file already failed.
            if(GetAmedasList(ref hs) & GetTargetList(ref b))
            {
                _isOpen = true;
                // A target with no entry in the station list has no prefecture number to build its
                // address from, so it is left out and the other targets are still downloaded.
                b.targetList = b.targetList.Where(hs.ContainsKey).ToArray();
                // info is assigned only after filtering, so Length and amedasNode share the
                // reduced count.
                info = b;
                this.amedasNode = new Amedas.Node[b.targetList.Length];
                for (int i = 0; i < amedasNode.Length; i++)
                {
                    var id = info.targetList[i];
                    // The cast finds a Node for every id, because filtering kept only targets
                    // whose exact string is a key in hs.
                    this.amedasNode[i] = (Amedas.Node)hs[id];
                }
            }
        }
    }

}
