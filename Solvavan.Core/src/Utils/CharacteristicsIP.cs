/*
 * Looks up an IP address on two public web pages and scrapes its ISP, organization, services, type
 * and a fraud score from the returned HTML with regular expressions. Any failure is swallowed, and
 * Check returns whatever fields were filled before it. FraudScoreInt stays at 0 unless a number
 * was parsed.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Solvavan.Core.Utils
{
    class CharacteristicsIP
    {
        public CharacteristicsIP() { }

        public string ISP { get; set; }

        public string Organization { get; set; }

        public string Services { get; set; }

        public string Type { get; set; }

        public string FraudScore { get; set; }

        /// <summary>
        /// Numeric form of FraudScore; stays 0 when the text is not a whole number.
        /// </summary>
        public int FraudScoreInt { get; set; }

        public static CharacteristicsIP Check(string IP)
        {
            CharacteristicsIP result = new CharacteristicsIP();
            List<string> list = new List<string> { "ISP", "Organization", "Services", "Type", "Fraud Score" };
            try
            {
                using (WebClient wc = new WebClient() { Encoding = Encoding.UTF8 })
                {
                    wc.Headers["User-Agent"] = "Mozila/5.0";
                    string str = wc.DownloadString("https://whatismyipaddress.com/ip/" + IP);

                    List<string> options = new List<string>();

                    // Count - 2 is 3, so only ISP, Organization and Services are read in this
                    // loop; Type and Fraud Score are handled separately below.
                    for (int i = 0; i < list.Count - 2; i++)
                    {
                        Regex regex = new Regex($@"<tr><th>{list[i]}:</th><td>(.*?)</");

                        // The whole match is split on '>' and the last piece loses its trailing
                        // "</", so "<tr><th>ISP:</th><td>Name</" yields "Name". A missing row
                        // gives an empty match, Substring then throws, and the catch leaves this
                        // field and every later one unset.
                        var arrayDat = regex.Match(str).Groups[0].Value.Split('>');
                        var dat = arrayDat[arrayDat.Length - 1];
                        options.Add(dat.Substring(0, dat.Length - 2));
                    }

                    result.ISP = options[0];
                    result.Organization = options[1];
                    result.Services = options[2];

                    Regex r = new Regex(@"<tr><th>Type:</th><td><a href='/(\w+)");

                    // Keeps the word after the link's leading slash; no match gives an empty Type.
                    var arrDat = r.Match(str).Groups[0].Value.Split('/');
                    result.Type = arrDat[arrDat.Length - 1];

                    str = wc.DownloadString("https://www.ipqualityscore.com/free-ip-lookup-proxy-vpn-test/lookup/" + IP);

                    r = new Regex(@"<span style=(.*?) - (.*?)</span>");

                    // Group 1 is the text before " - " inside the span, and its last '>'-separated
                    // piece is the score text; no match gives "0".
                    var temp = r.Match(str).Groups[1].Value;
                    var arrtemp = temp.Split('>');
                    string fraudScore = "";
                    if (temp == "")
                        fraudScore = "0";
                    else
                        fraudScore = arrtemp[arrtemp.Length - 1];
                    result.FraudScore = fraudScore;

                    int z = 0;
                    if (Int32.TryParse(fraudScore, out z))
                    {
                        result.FraudScoreInt = z;
                    }
                }
            }
            catch (Exception)
            {
            }

            return result;
        }
    }
}
