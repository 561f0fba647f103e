/*
 * Runs the download: it loads AmedasSetting and, if it opened, fetches the 10-minute page of each
 * target station for each day from StartDate to StopDate. It writes each response to that
 * station's raw folder. Days form the outer loop and stations the inner one, with a one-second
 * pause after each request.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace AmedasDownloader4Cmd
{
    internal sealed class Module1
    {

        [STAThread]
        public static void Main()
        {
            string fileName, aUrl;
            int i;
            string amedas_path;
            
            aUrl = "";
            AmedasSetting amedasSetting = new AmedasSetting();

            if (amedasSetting.IsOpen)
            {
                
                // Both ends are inclusive: a StopDate before StartDate runs no days, and a start
                // and stop one day apart give two days per station.
                for(DateTime d = amedasSetting.StartDate; d.CompareTo(amedasSetting.StopDate)<=0 ; d=d.AddDays(1))
                {

                    for(i = 0; i<= amedasSetting.Length-1; i++)
                    {
                        
                        Console.WriteLine("Now target: " + d + ", " + amedasSetting.GetInformation(i).name);
                            
                        aUrl = Conversions.ToString(amedasSetting.GetURL_10min(d, i));
                        amedas_path = amedasSetting.CreateDirectory4rawHtmls(d, i);

                        // A failed request throws out of Main and ends the run.
                        using (WebClient webClient = new WebClient())
                        using(System.IO.Stream stream = webClient.OpenRead(aUrl))
                        {
                            using(StreamReader sR = new StreamReader(stream, System.Text.Encoding.UTF8))
                            {
                                fileName = Conversions.ToString(amedasSetting.GetFileName4Html(d, i));

                                // Append is false, so a rerun overwrites that station's file for
                                // the day.
                                using(StreamWriter sW = new StreamWriter(amedas_path + "/" + fileName, false, System.Text.Encoding.UTF8))
                                {
                                    sW.Write(sR.ReadToEnd());
                                }
                                
                            }
                        }
                        
                        System.Threading.Thread.Sleep(1000);
                    }
                }
            }
        }
    }
}
