/*
 * Fills the main form's contract tables, which are keyed first by exchange and then by token, from
 * three sources. Feed objects grouped by segment key become Contract records by splitting each
 * symbol on spaces, and the key decides how the words map to series, expiry, strike and option
 * type. DownloadContracts fetches one zip per profile exchange, extracts it into the startup
 * folder and passes the extracted scrip CSV to the string overload of processContract. That
 * overload fills NewContract records and also converts each one to a Contract through
 * ParseToOldContract. ReadSavedContractAndUpdateUi restores a binary contract cache, with
 * ContractCacheBinder limiting which types it may create. The feed-object path and the cache path
 * both add to _exchangesDownloadedComplete.
 */
namespace M4
{
    using System;
    using System.Windows.Forms;
    using M4.DataFeed;
    using Obbetro;
    using System.IO;
    using System.Net;
    using Newtonsoft.Json;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Collections.Generic;
    using System.Linq;
    public partial class DDFDataManager : DataManager
    {
        #region Contract Functions

        /// <summary>
        /// Builds one Contract per feed object and stores it under the object's own exchange text
        /// and its code. The segment key of the outer dictionary only chooses the parsing branch.
        /// Some objects are dropped with continue before they are stored: options with five-word
        /// names whose expiry is before today, and MCX symbols whose first word ends in a digit. A
        /// key that matches no case still yields a stored contract, carrying only the defaults set
        /// after the switch.
        /// </summary>
        private void processContract(Dictionary<string, List<M4.DataFeed.RayContract>> objects)
        {
            foreach (KeyValuePair<string, List<RayContract>> exchange in objects)
            {
                foreach (var obj in exchange.Value)
                {
                    Contract myContract = new Contract
                    {
                        Token = obj.code
                    };

                    // Split(' ') splits on single spaces, so two spaces in a row give an empty
                    // word and shift every later index. Index 0 is always the bare instrument
                    // name.
                    string instrumentName = obj.symbol.Trim();
                    string[] tmpSymbolName = instrumentName.Split(' ');
                    myContract.StrSymbolName = tmpSymbolName[0];
                    myContract.Exchange = obj.exchange;
                    

                    // The segment key picks the parser, but storage below uses
                    // myContract.Exchange, which comes from obj.exchange. Several segment keys can
                    // therefore feed the same inner table.
                    switch (exchange.Key)
                    {
                        case "NSE":
                        // The series comes from the symbol text alone. " FUT" anywhere gives FUT,
                        // a trailing " CE" or " PE" gives OPT, and anything else gives EQ. For
                        // example, "NIFTY 28MAR24 22000 CE" is OPT.
                        myContract.StrSeries = obj.symbol.Contains(" FUT") ? "FUT" : (obj.symbol.EndsWith(" CE") || obj.symbol.EndsWith(" PE")) ? "OPT" : "EQ";

                        if (string.Compare(myContract.StrSeries, "FUT") == 0)
                        {
                            myContract.StrSeries = "FUT";
                            // A FUT symbol contains " FUT", so it has at least two words and index
                            // 1 exists.
                            myContract.StrExpiryDate = tmpSymbolName[1];
                            myContract.StrTrdSymbol = obj.symbol.Trim().Replace(" ", "");
                            // In every branch the trading symbol that is finally kept is the
                            // feed's trading_symbol, which replaces the value built on the line
                            // before.
                            myContract.StrTrdSymbol = obj.trading_symbol;
                        }
                        else if (string.Compare(myContract.StrSeries, "OPT") == 0)
                        {
                            // Four words are read as name, expiry, strike, type. "NIFTY 28MAR24
                            // 22000 CE" gives expiry "28MAR24", strike "22000" and type "CE".
                            // Four-word options are never checked for expiry.
                            if (tmpSymbolName.Length == 4)
                            {
                                myContract.StrExpiryDate = tmpSymbolName[1];
                                myContract.StrikePrice = tmpSymbolName[2];
                                myContract.StrOptionType = tmpSymbolName[tmpSymbolName.Length - 1];
                            }
                            else if (tmpSymbolName.Length == 5)
                            {
                                // Five words carry the day and the month-year as separate words,
                                // so they are joined first. Words "4" and "APR24" give "4APR24",
                                // which the d-MMM-yy pattern below accepts with a one-digit day.
                                myContract.StrExpiryDate = tmpSymbolName[1] + tmpSymbolName[2];
                                myContract.StrikePrice = tmpSymbolName[3];
                                myContract.StrOptionType = tmpSymbolName[tmpSymbolName.Length - 1];

                                // ParseExact throws FormatException if the joined text does not
                                // fit the pattern. Nothing in this method catches that, so the
                                // remaining objects are not processed.
                                DateTime expiry = DateTime.ParseExact(myContract.StrExpiryDate, "dMMMyy", System.Globalization.CultureInfo.InvariantCulture);
                                if (expiry < DateTime.Now.Date)
                                {
                                    // An expired option is skipped before it reaches the
                                    // dictionary, so it never appears in the contract tables.
                                    continue;
                                }
                            }
                            myContract.StrTrdSymbol = obj.symbol.Trim().Replace(" ", "");
                            myContract.StrTrdSymbol = obj.trading_symbol;
                        }
                        else if (string.Compare(myContract.StrSeries, "EQ", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            myContract.StrTrdSymbol = myContract.StrSymbolName + "-" + myContract.StrSeries;
                            myContract.StrTrdSymbol = obj.trading_symbol;
                        }
                        break;
                        
                        case "NSE-IND":
                        {
                            // Index rows use the whole untrimmed symbol as the name, replacing the
                            // first-word name set above.
                            myContract.StrSeries = "INDEX";
                            myContract.StrSymbolName = obj.symbol;
                            myContract.StrTrdSymbol = obj.symbol;
                            myContract.StrTrdSymbol = obj.trading_symbol;
                        }
                        break;

                        case "NSE-FUT":
                        {
                            // The last three characters of "NSE-FUT" are "FUT". Trim has no effect
                            // on them.
                            myContract.StrSeries = exchange.Key.Substring(exchange.Key.Length - 3, 3).Trim();
                            myContract.StrExpiryDate = tmpSymbolName[1];
                            
                            // A CDS row whose symbol starts with a digit is reclassed as OTHERS,
                            // but it is still parsed as a future below.
                            if (String.Compare(myContract.Exchange, "CDS", StringComparison.OrdinalIgnoreCase) == 0 &&
                                System.Text.RegularExpressions.Regex.Match(obj.symbol, @"^\d").Length > 0)
                            {
                                myContract.StrSeries = "OTHERS";
                            }

                            // A three-character expiry is a bare month such as "MAR", so the year
                            // is inferred. If that month's Global.Month value is below the current
                            // month's value, the next year is used; otherwise the current year is
                            // used.
                            if (myContract.StrExpiryDate.Length==3)
                            {
                                // Enum.Parse throws ArgumentException when the upper-cased month
                                // text is not a Global.Month member name, and that exception
                                // leaves this method.
                                int currentMonth = (int)(Enum.Parse(typeof(Global.Month), DateTime.Now.ToString("MMM").ToUpper()));
                                var year = (int)Enum.Parse(typeof(Global.Month), myContract.StrExpiryDate.ToUpper()) < currentMonth
                                    ? (DateTime.Now.Year + 1) % 100
                                    : DateTime.Now.Year % 100;

                                // The year is an int taken modulo 100, so it is concatenated
                                // without padding. A year ending in 05 adds "5" and a year ending
                                // in 00 adds "0", which changes the length of the built text.
                                myContract.StrTrdSymbol = tmpSymbolName[0] + year + myContract.StrExpiryDate + tmpSymbolName[2];
                                // The expiry becomes month plus year digits, for example "MAR" and
                                // 25 give "MAR25". Later code that reads StrExpiryDate sees this
                                // combined form.
                                myContract.StrExpiryDate = myContract.StrExpiryDate + year;
                                myContract.StrTrdSymbol = obj.trading_symbol;
                            }
                            else
                            {
                                myContract.StrTrdSymbol = obj.symbol.Trim().Replace(" ", "");
                                myContract.StrTrdSymbol = obj.trading_symbol;
                            }

                        }
                        break;

                        case "NSE-OPT":
                        {
                            // Same three-character suffix rule as the futures branch, giving
                            // "OPT".
                            myContract.StrSeries = exchange.Key.Substring(exchange.Key.Length - 3, 3).Trim();
                            if (tmpSymbolName.Length == 4)
                            {
                                myContract.StrExpiryDate = tmpSymbolName[1];

                                // A strike written with a trailing ".0" is trimmed, so "22000.0"
                                // becomes "22000". This happens before the strike is stored and
                                // before it is used in the built symbol.
                                if (System.Text.RegularExpressions.Regex.Match(tmpSymbolName[2], @"\.0$").Length > 0)
                                {
                                    tmpSymbolName[2] = tmpSymbolName[2].Replace(".0", "");
                                }

                                if (myContract.StrExpiryDate.Length==3)
                                {
                                    int currentMonth = (int)(Enum.Parse(typeof(Global.Month), DateTime.Now.ToString("MMM").ToUpper()));
                                    var year = (int)Enum.Parse(typeof(Global.Month), myContract.StrExpiryDate.ToUpper()) < currentMonth
                                        ? (DateTime.Now.Year + 1) % 100
                                        : DateTime.Now.Year % 100;
                                    // For a bare-month option, the built symbol is name, year,
                                    // month, strike and type run together, using the trimmed
                                    // strike.
                                    myContract.StrTrdSymbol = tmpSymbolName[0] + year + myContract.StrExpiryDate + tmpSymbolName[2] + tmpSymbolName[3];
                                    myContract.StrExpiryDate = myContract.StrExpiryDate + year;
                                    myContract.StrTrdSymbol = obj.trading_symbol;
                                }
                                else
                                {
                                    myContract.StrTrdSymbol = obj.symbol.Trim().Replace(" ", "");
                                    myContract.StrTrdSymbol = obj.trading_symbol;
                                }
                                myContract.StrikePrice = tmpSymbolName[2];
                                myContract.StrOptionType = tmpSymbolName[tmpSymbolName.Length - 1];
                            }
                            else if (tmpSymbolName.Length == 5)
                            {

                                // isCdsCode decides whether the symbol is rebuilt from its words
                                // further down. It is set when the day word is a single digit
                                // (which also pads it, "4" becoming "04"), when the strike ends in
                                // ".0", or when the strike ends in digits after any character.
                                var isCdsCode = false;
                                if (System.Text.RegularExpressions.Regex.Match(tmpSymbolName[1], @"^\d$").Length > 0)
                                {
                                    tmpSymbolName[1] = "0" + tmpSymbolName[1];
                                    isCdsCode = true;
                                }
                                if (System.Text.RegularExpressions.Regex.Match(tmpSymbolName[3], @"\.0$").Length > 0)
                                {
                                    isCdsCode = true;
                                    tmpSymbolName[3] = tmpSymbolName[3].Replace(".0", "");
                                }
                                else
                                {
                                    // The dot in this pattern is unescaped, so it matches any
                                    // character followed by trailing digits. Both "72.25" and
                                    // "22000" match.
                                    if (System.Text.RegularExpressions.Regex.Match(tmpSymbolName[3], @".\d+$").Length > 0)
                                        isCdsCode = true;
                                }

                                myContract.StrExpiryDate = tmpSymbolName[1] + tmpSymbolName[2];

                                // The padded day still fits the "d" pattern. A value that does not
                                // parse throws FormatException, which leaves this method and stops
                                // processing of the later objects.
                                DateTime expiry = DateTime.ParseExact(myContract.StrExpiryDate, "dMMMyy", System.Globalization.CultureInfo.InvariantCulture);
                                if (expiry < DateTime.Now.Date)
                                {
                                    continue;
                                }
                                myContract.StrikePrice = tmpSymbolName[3];
                                myContract.StrTrdSymbol = obj.symbol.Trim().Replace(" ", "");
                                myContract.StrTrdSymbol = obj.trading_symbol;

                                if (isCdsCode)
                                {
                                    // When isCdsCode is set, the feed's trading_symbol is replaced
                                    // by all five words joined without spaces. The padded day and
                                    // the trimmed strike are used.
                                    myContract.StrTrdSymbol = tmpSymbolName[0] + tmpSymbolName[1] + tmpSymbolName[2] + tmpSymbolName[3] + tmpSymbolName[4];

                                    if (myContract.Exchange.Contains("CDS"))
                                    {
                                        // The month code is a digit 1 to 9 for JAN to SEP and a
                                        // letter O, N or D for the last three months. The code
                                        // stays "1" if no month name is found in the expiry text.
                                        var monthCharCode = "1";
                                        if (myContract.StrExpiryDate.Contains("JAN"))
                                            monthCharCode = "1";
                                        else if (myContract.StrExpiryDate.Contains("FEB"))
                                            monthCharCode = "2";
                                        else if (myContract.StrExpiryDate.Contains("MAR"))
                                            monthCharCode = "3";
                                        else if (myContract.StrExpiryDate.Contains("APR"))
                                            monthCharCode = "4";
                                        else if (myContract.StrExpiryDate.Contains("MAY"))
                                            monthCharCode = "5";
                                        else if (myContract.StrExpiryDate.Contains("JUN"))
                                            monthCharCode = "6";
                                        else if (myContract.StrExpiryDate.Contains("JUL"))
                                            monthCharCode = "7";
                                        else if (myContract.StrExpiryDate.Contains("AUG"))
                                            monthCharCode = "8";
                                        else if (myContract.StrExpiryDate.Contains("SEP"))
                                            monthCharCode = "9";
                                        else if (myContract.StrExpiryDate.Contains("OCT"))
                                            monthCharCode = "O";
                                        else if (myContract.StrExpiryDate.Contains("NOV"))
                                            monthCharCode = "N";
                                        else if (myContract.StrExpiryDate.Contains("DEC"))
                                            monthCharCode = "D";
                                        // The alternate symbol is name, two-digit year, month
                                        // code, two-digit day, strike and type, built from the
                                        // parsed expiry. For an OCT expiry on day 7 the middle
                                        // reads year digits, then "O", then "07".
                                        myContract.AlternateTrdSymbol = tmpSymbolName[0] + expiry.ToString("yy") + monthCharCode + expiry.ToString("dd") + tmpSymbolName[3] + tmpSymbolName[4];
                                    }
                                }
                                myContract.StrOptionType = tmpSymbolName[tmpSymbolName.Length - 1];
                            }
                            else
                            {
                                myContract.StrTrdSymbol = obj.symbol.Trim().Replace(" ", "");
                                myContract.StrTrdSymbol = obj.trading_symbol;
                            }
                        }
                        break;

                        case "NSE-OTH":
                        {
                            // The series is the second word when there is one and EQ otherwise. A
                            // single-word symbol "ABC" gives series "EQ".
                            myContract.StrSeries = tmpSymbolName.Length>1?tmpSymbolName[1]:"EQ";
                            myContract.StrTrdSymbol = myContract.StrSymbolName + "-" + myContract.StrSeries;
                            myContract.StrTrdSymbol = obj.trading_symbol;
                        }
                        break;

                        case "MCX":
                        {
                            // The MCX fallback series is OTHERS rather than EQ.
                            myContract.StrSeries = obj.symbol.Contains(" FUT") ? "FUT" : (obj.symbol.EndsWith(" CE") || obj.symbol.EndsWith(" PE")) ? "OPT" : "OTHERS";

                            // A first word ending in a digit skips the object entirely, so such
                            // MCX rows never reach the tables.
                            if (System.Text.RegularExpressions.Regex.Match(tmpSymbolName[0], @"\d$").Length > 0)
                            {
                                continue;
                            }
                            
                            // Three words are read as name, expiry and a third word, with the same
                            // bare-month year inference as the NSE branches.
                            if (tmpSymbolName.Length == 3)
                            {
                                myContract.StrExpiryDate = tmpSymbolName[1];

                                if (myContract.StrExpiryDate.Length==3)
                                {
                                    int currentMonth = (int)(Enum.Parse(typeof(Global.Month), DateTime.Now.ToString("MMM").ToUpper()));
                                    var year = (int)Enum.Parse(typeof(Global.Month), myContract.StrExpiryDate.ToUpper()) < currentMonth
                                        ? (DateTime.Now.Year + 1) % 100
                                        : DateTime.Now.Year % 100;

                                    myContract.StrTrdSymbol = tmpSymbolName[0] + year + myContract.StrExpiryDate + tmpSymbolName[2];
                                    myContract.StrExpiryDate = myContract.StrExpiryDate + year;
                                    myContract.StrTrdSymbol = obj.trading_symbol;
                                }
                                else
                                {
                                    myContract.StrTrdSymbol = obj.symbol.Trim().Replace(" ", "");
                                    myContract.StrTrdSymbol = obj.trading_symbol;
                                }
                            }
                            else if (tmpSymbolName.Length == 4)
                            {
                                myContract.StrExpiryDate = tmpSymbolName[1];
                                myContract.StrikePrice = tmpSymbolName[2];
                                myContract.StrOptionType = tmpSymbolName[tmpSymbolName.Length - 1];

                                if (myContract.StrExpiryDate.Length==3)
                                {
                                    int currentMonth = (int)(Enum.Parse(typeof(Global.Month), DateTime.Now.ToString("MMM").ToUpper()));
                                    var year = (int)Enum.Parse(typeof(Global.Month), myContract.StrExpiryDate.ToUpper()) < currentMonth
                                        ? (DateTime.Now.Year + 1) % 100
                                        : DateTime.Now.Year % 100;
                                    myContract.StrTrdSymbol = tmpSymbolName[0] + year + myContract.StrExpiryDate + tmpSymbolName[2] + tmpSymbolName[3];
                                    myContract.StrExpiryDate = myContract.StrExpiryDate + year;
                                    myContract.StrTrdSymbol = obj.trading_symbol;
                                }
                                else
                                {
                                    myContract.StrTrdSymbol = obj.symbol.Trim().Replace(" ", "");
                                    myContract.StrTrdSymbol = obj.trading_symbol;
                                }
                            }
                            else
                            {
                                // Rows of any other word count keep the symbol text, and their
                                // series becomes INDEX only when the feed marks them as an index.
                                if (obj.index) myContract.StrSeries = "INDEX";
                                myContract.StrTrdSymbol = obj.symbol;
                                myContract.StrTrdSymbol = obj.trading_symbol;
                            }
                        }
                        break;

                        case "BSE":
                        {
                            myContract.StrSeries = myContract.StrSymbolName.StartsWith("$") ? "OTHERS" : "EQ";

                            var tmpSeries = "";
                            if (tmpSymbolName.Length > 1)
                            {
                                // The loop body breaks on its first pass, so tmpSeries is simply
                                // the last word. "ABC A" gives "A".
                                for (var i = tmpSymbolName.Length - 1; i > 0; i--)
                                {
                                    tmpSeries = tmpSymbolName[i];
                                    break;
                                }
                            }
                            // With more than one word the series is that last word; otherwise it
                            // is EQ.
                            myContract.StrSeries = tmpSymbolName.Length > 1 ? tmpSeries : "EQ";
                            myContract.StrTrdSymbol = tmpSymbolName[0];
                            myContract.StrTrdSymbol = obj.trading_symbol;
                        }
                        break;

                        case "BSE-IND":
                        {
                            myContract.StrSeries = "INDEX";
                            myContract.StrSymbolName = obj.symbol;
                            myContract.StrTrdSymbol = obj.symbol;
                            myContract.StrTrdSymbol = obj.trading_symbol;
                        }
                        break;

                        case "CDS-UND":
                        {
                            // CDS underlying rows are marked SPOT and named by the full symbol.
                            myContract.StrSeries = "SPOT";
                            myContract.StrSymbolName = obj.symbol;

                            myContract.StrTrdSymbol = obj.symbol;
                            myContract.StrTrdSymbol = obj.trading_symbol;
                        }
                        break;
                    }

                    // These are the fixed defaults for feed contracts: multiplier 1, divisor 1 and
                    // two decimals. Only CDS rows change the precision, to seven.
                    myContract.LMultiplier = 1;
                    myContract.Divisor = 1;
                    myContract.LPrecision = 2;

                    if (String.Compare(myContract.Exchange, "CDS", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        myContract.LPrecision = 7;
                    }

                    myContract.LLotSize = obj.lotSize;
                    // A lot size of zero is stored as 1, so a value read later is never zero from
                    // this path.
                    if (myContract.LLotSize == 0) myContract.LLotSize = 1;

                    // updating contract download status
                    var dictName = myContract.Exchange;

                    // The first contract seen for an exchange creates its inner table, sets its
                    // download flag to 1 and counts that exchange once in
                    // _exchangesDownloadedComplete.
                    if (!m_frmMain.ContractDictionary.ContainsKey(dictName))
                    {
                        _exchangesDownloadedComplete++;
                        Global.ContractDownloadFlag[dictName] = 1;
                        m_frmMain.ContractDictionary.Add(dictName, new Dictionary<string, Contract>());
                    }

                    // A token already present keeps its first contract, and the later duplicate is
                    // dropped.
                    if (!m_frmMain.ContractDictionary[dictName].ContainsKey(myContract.Token))
                    {
                        m_frmMain.ContractDictionary[dictName].Add(myContract.Token, myContract);
                    }

                }
            }
        }

        /// <summary>
        /// Runs on the UI thread: a call from another thread re-posts itself with BeginInvoke and
        /// returns at once. The whole download loop therefore runs on the UI thread.
        /// </summary>
        private void DownloadContracts()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(DownloadContracts));
                return;
            }
            
            SplashScreenHelper.BootTimeInformer.SetStatus("Loading Contracts...");
         
            try
            {
                // Exchanges are handled one after another. The single catch sits outside the loop,
                // so an exception for one exchange silently ends the work for all remaining
                // exchanges.
                foreach (var exchange in UserProfile.Exchanges)
                {
                    var exchange1 = exchange;
                    exchange1.ToString();
                    OutputWindow1.DisplayOrdersAndAlerts("Downloading contracts for exchange "+ exchange, OutputWindow.OutputIcon.Info);
                    // Global.data_server is concatenated directly, so it must already end with a
                    // path separator for the address to be well formed.
                    string strUrl = "" + Global.data_server + "api/v1/contract/" + exchange1 + "?info=download";
                    var webRequest = (HttpWebRequest)WebRequest.Create(new Uri(strUrl));
                    webRequest.KeepAlive = false;
                    // This first request only provides the response's ContentLength, which sizes
                    // the copy buffer. The body is fetched again through WebClient below.
                    var webResponse = (HttpWebResponse)webRequest.GetResponse();

                    webResponse.Close();
                    // ContentLength is -1 when the server sends no length, and new byte[-1] then
                    // throws into the outer catch.
                    long fileSize = webResponse.ContentLength;

                    // The zip is written next to the executable as <exchange>.zip, replacing any
                    // file of that name through FileMode.Create.
                    string strLocation = Application.StartupPath + "\\" + exchange1 + ".zip";

                    using (WebClient wc = new WebClient())
                    {
                        using (Stream sInput = wc.OpenRead(new Uri(strUrl)))
                        using (Stream sOutput = new FileStream(strLocation, FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            // Read may return fewer bytes than the buffer holds, so the loop
                            // writes only bytesRead each time until Read returns zero.
                            int bytesRead = 0;
                            var buffer = new byte[fileSize];
                            //Read from response and write to file
                            while ((bytesRead = sInput.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                sOutput.Write(buffer, 0, bytesRead);
                            }
                            sOutput.Close();
                        }
                    }

                    // Every file of the zip is extracted into the startup folder. Files extracted
                    // earlier are overwritten.
                    using (var archive = System.IO.Compression.ZipFile.OpenRead(strLocation))
                        foreach (var entry in archive.Entries)
                            System.IO.Compression.ZipFileExtensions.ExtractToFile(entry, Path.Combine(Application.StartupPath, entry.FullName), true);
                    // The zip is removed after extraction. The archive must contain
                    // <exchange>scrip.csv for the following call to load anything.
                    new FileInfo(strLocation).Delete();
                    processContract(exchange1);
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Reads &lt;exchange&gt;scrip.csv from the startup folder, one comma-separated row per
        /// contract, by fixed column positions. Each row fills the token and ISIN tables as well as
        /// ContractDictionary. Any conversion error or short row ends reading for the rest of the
        /// file without notice, while rows read before that point stay in the tables.
        /// </summary>
        private void processContract(string exchange)
        {  
            try { 
                string exchangeFilePath = Application.StartupPath + "\\" + exchange + "scrip.csv";
                
                FileInfo fi = new FileInfo(exchangeFilePath);
                // A missing file leaves every table unchanged.
                if (fi.Exists)
                {
                    // Closed when the file is read, so a later download can write it again.
                    using (StreamReader sr = new StreamReader(File.OpenRead(exchangeFilePath)))
                    while (!sr.EndOfStream)
                    {
                        // Splitting on every comma means a comma inside a field shifts all later
                        // columns.
                        string[] fields = sr.ReadLine().Split(',').ToArray();

                        NewContract con = new NewContract();
                        con.LotSize = Convert.ToInt32(fields[0]);
                        con.change_in_oi = Convert.ToInt32(fields[1]);
                        // The text must be a Obbetro.Exchange member name, or Enum.Parse throws.
                        con.Exchange = (Obbetro.Exchange)Enum.Parse(typeof(Obbetro.Exchange), fields[2]);
                        con.expiry = fields[3].ToString();
                        con.HighDpr = Convert.ToDecimal(fields[4]);
                        con.InstName = fields[5].ToString();
                        con.Token1 = Convert.ToInt32(fields[6]);
                        con.Isin = fields[7].ToString();
                        con.LowDpr = Convert.ToDecimal(fields[8]);
                        con.Multiplier = Convert.ToInt32(fields[9]);
                        con.open_interest = Convert.ToInt32(fields[10]);
                        con.OptionTp = fields[11].ToString();
                        con.Precision = Convert.ToInt32(fields[12]);
                        con.Series = fields[13].ToString();
                        con.Strike = Convert.ToInt32(fields[14]);
                    
                        con.Symbol = fields[15].ToString();
                        // Tick size is rounded to the row's own precision, so 0.0500 with
                        // precision 2 becomes 0.05. A precision outside 0 to 28 makes Math.Round
                        // throw.
                        con.TickSize = Math.Round(Convert.ToDecimal(fields[16]), con.Precision);
                        con.TrdSymbol = fields[17].ToString();
                        con.underlying_token = Convert.ToInt32(fields[18]);
                        con.raw_expiry = Convert.ToInt32(fields[19]);
                        con.freeze = Convert.ToInt32(fields[20]);
                        con.issue_rate = Convert.ToInt32(fields[22]);
                        con.issue_start_date = fields[23].ToString();
                        con.list_date = fields[24].ToString();
                        con.max_order_size = Convert.ToInt32(fields[25]);
                        con.price_numerator = Convert.ToInt32(fields[26]);
                        con.price_denominator = Convert.ToInt32(fields[27]);
                        con.comments = fields[28].ToString();
                        con.circuit_rating = fields[29].ToString();
                        con.CompanyName = fields[30].ToString();
                        con.display_name = fields[31].ToString();
                        con.raw_tick_size = fields[32].ToString();
                        // Only the exact lowercase text "true" sets a flag, so "True" reads as
                        // false.
                        if (fields[33] == "true")
                            con.is_index = true;
                        else
                            con.is_index = false;
                        if (fields[34] == "true")
                            con.tradable = true;
                        else
                            con.tradable = false;
                        con.max_single_qty = Convert.ToInt32(fields[35]);

                        if (con.Exchange == Obbetro.Exchange.MCX)
                        {
                            // raw_expiry counts seconds from an epoch that depends on the
                            // exchange. MCX counts from Global.UnixBaseTimeOrders, and the other
                            // non-equity exchanges count from Global.NseBaseTime. The result is
                            // shown as upper-case ddMMMyy in local time, with month names from the
                            // current culture.
                            con.expiry_string = String.Format("{0:ddMMMyy}", Global.UnixBaseTimeOrders.AddSeconds(con.raw_expiry).ToLocalTime()).ToUpper();
                        }
                        else if (con.Exchange == Obbetro.Exchange.NSE || con.Exchange == Obbetro.Exchange.BSE)
                        {
                            // NSE and BSE cash rows get an empty expiry string.
                            con.expiry_string = "";
                        }
                        else
                        {
                            con.expiry_string = String.Format("{0:ddMMMyy}", Global.NseBaseTime.AddSeconds(con.raw_expiry).ToLocalTime()).ToUpper();
                        }
                        con.local_update_time = fields[37].ToString();
                        con.MarketType = fields[38].ToString();
                        con.price_units = fields[39].ToString();
                        con.qty_unit = fields[40].ToString();

                        con.last_trading_date = fields[41].ToString();
                        con.tender_period_end_date = fields[42].ToString();
                        con.delivery_start_date = fields[43].ToString();
                        con.price_quotation = Convert.ToInt32(fields[44]);
                        con.general_denominator = fields[45].ToString();
                        con.tender_period_start_date = fields[46].ToString();
                        con.delivery_units = fields[47].ToString();
                        con.delivery_end_date = fields[48].ToString();
                        con.trading_unit_factor = Convert.ToDouble(fields[49]);
                        con.delivery_unit_factor = Convert.ToInt32(fields[50]);
                        con.book_closure_end_date = fields[51].ToString();
                        con.book_closure_start_date = fields[52].ToString();
                        con.no_delivery_date_end = fields[53].ToString();
                        con.no_delivery_date_start = fields[54].ToString();
                        con.re_admission_date = fields[55].ToString();
                        con.record_date = fields[56].ToString();
                        con.warning = fields[57].ToString();
                        con.dpr = fields[58].ToString();
                        if (fields[59] == "true")
                            con.trade_to_trade = true;
                        else
                            con.trade_to_trade = false;
                

                        // The converted Contract is stored under the enum name and the token text.
                        // When the exchange table is new, a placeholder is added and then
                        // immediately replaced by the converted contract. When the token already
                        // exists, the first row read for it is kept.
                        Contract oldContract = ParseToOldContract(con);
                        if (!m_frmMain.ContractDictionary.ContainsKey(oldContract.Exchange))
                        {
                            
                            m_frmMain.ContractDictionary.Add(oldContract.Exchange, new Dictionary<string, Contract>());
                            if (!m_frmMain.ContractDictionary[oldContract.Exchange].ContainsKey(oldContract.Token))
                            {
                                m_frmMain.ContractDictionary[oldContract.Exchange].Add(oldContract.Token, new Contract());
                                m_frmMain.ContractDictionary[oldContract.Exchange][oldContract.Token] = oldContract;
                            }
                        }
                        else
                        {
                            if (!m_frmMain.ContractDictionary[oldContract.Exchange].ContainsKey(oldContract.Token))
                            {
                                m_frmMain.ContractDictionary[oldContract.Exchange].Add(oldContract.Token, new Contract());
                                m_frmMain.ContractDictionary[oldContract.Exchange][oldContract.Token] = oldContract;
                            } 
                        }

                        // The same row is also kept as a NewContract keyed by the enum and the
                        // integer token, again keeping the first row for a repeated token.
                        if (!m_frmMain.NewContractDictionary.ContainsKey(con.Exchange))
                        {

                            m_frmMain.NewContractDictionary.Add(con.Exchange, new Dictionary<int, NewContract>());
                            if (!m_frmMain.NewContractDictionary[con.Exchange].ContainsKey(con.Token1))
                            {
                                m_frmMain.NewContractDictionary[con.Exchange].Add(con.Token1, new NewContract());
                                m_frmMain.NewContractDictionary[con.Exchange][con.Token1] = con;
                            }
                        }
                        else
                        {
                            if (!m_frmMain.NewContractDictionary[con.Exchange].ContainsKey(con.Token1))
                            {
                                m_frmMain.NewContractDictionary[con.Exchange].Add(con.Token1, new NewContract());
                                m_frmMain.NewContractDictionary[con.Exchange][con.Token1] = con;
                            }
                        }

                        // Rows that are not tradable stop here. They stay in both token tables but
                        // never enter the ISIN table.
                        if (!con.tradable) continue;

                        // The ISIN table keeps the first tradable row for each ISIN within an
                        // exchange.
                        if (!m_frmMain.newContractIsinDic.ContainsKey(con.Exchange))
                        {

                            m_frmMain.newContractIsinDic.Add(con.Exchange, new Dictionary<string, NewContract>());
                            if (!m_frmMain.newContractIsinDic[con.Exchange].ContainsKey(con.Isin))
                            {
                                m_frmMain.newContractIsinDic[con.Exchange].Add(con.Isin, new NewContract());
                                m_frmMain.newContractIsinDic[con.Exchange][con.Isin] = con;
                            }
                        }
                        else
                        {
                            if (!m_frmMain.newContractIsinDic[con.Exchange].ContainsKey(con.Isin))
                            {
                                m_frmMain.newContractIsinDic[con.Exchange].Add(con.Isin, new NewContract());
                                m_frmMain.newContractIsinDic[con.Exchange][con.Isin] = con;
                            }
                        }
                    }
                }
            }
            catch (Exception) {
                // ignored
            }
        }

        /// <summary>
        /// Maps a NewContract onto the Contract shape. The exchange enum becomes its name, integer
        /// token and strike become text, expiry text comes from the computed expiry_string, and
        /// LExpiryDate keeps the raw seconds.
        /// </summary>
        private Contract ParseToOldContract(NewContract newContract)
        {
            return new Contract
            {
                Exchange = System.Convert.ToString(newContract.Exchange),
                Token = System.Convert.ToString(newContract.Token1),
                StrSeries = System.Convert.ToString(newContract.Series),
                StrTrdSymbol = System.Convert.ToString(newContract.TrdSymbol),
                StrSymbolName = System.Convert.ToString(newContract.Symbol),
                StrOptionType = System.Convert.ToString(newContract.OptionTp),
                StrInstType = System.Convert.ToString(newContract.InstName),
                StrikePrice = System.Convert.ToString(newContract.Strike),
                LLotSize = newContract.LotSize,
                LTickSize = System.Convert.ToDouble(newContract.TickSize),
                LMultiplier = newContract.Multiplier,
                LPrecision = newContract.Precision,
                StrExpiryDate = System.Convert.ToString(newContract.expiry_string),
                LExpiryDate = newContract.raw_expiry,
                StrIsin = System.Convert.ToString(newContract.Isin),
                TradingUnitFactor = System.Convert.ToDouble(newContract.trading_unit_factor)
            };
        }

        /// <summary>
        /// Restores one exchange's contracts from a binary cache and merges them into
        /// ContractDictionary. It returns false when the file is missing, empty or cannot be read,
        /// and true after every entry is stored. On success it counts the exchange only when
        /// increaseExchangeCount is set.
        /// </summary>
        public bool ReadSavedContractAndUpdateUi(string fileName, string exchange, bool increaseExchangeCount = false)
        {
            // The path is relative to the current directory, not to the startup folder used by the
            // download path.
            var file = Path.Combine(Directory.GetCurrentDirectory(), fileName);

            if (!File.Exists(file)) return false;

            using (Stream s = File.Open(file, FileMode.Open))
            {
                if (s.Length <= 0) return false;
                var bf = new BinaryFormatter();
                bf.Binder = new ContractCacheBinder();
                try
                {
                    // The cache must hold a Dictionary<string, Contract>; any other root type
                    // fails the cast and takes the catch branch.
                    var x = (Dictionary<string, Contract>)bf.Deserialize(s);
                    foreach (KeyValuePair<string, Contract> u in x)
                    {
                        var value = u.Value;

                        // For BFO, short instrument codes are expanded. "SO" sets the instrument
                        // type, while "IO", "IF" and "SF" set the series. A null instrument type
                        // makes Trim throw, which lands in the catch below.
                        if (exchange == "BFO")
                        {
                            switch (u.Value.StrInstType.Trim())
                            {
                                case "SO":
                                    u.Value.StrInstType = "OPTSTK";
                                    break;
                                case "IO":
                                    value.StrSeries = "OPTIDX";
                                    break;
                                case "IF":
                                    value.StrSeries = "FUTIDX";
                                    break;
                                case "SF":
                                    value.StrSeries = "FUTSTK";
                                    break;
                            }
                        }

                        if (value.Exchange != "BFO")
                        {
                            // Split() with no arguments splits on whitespace, so an exchange text
                            // holding a space, such as "A B", is marked SPREAD. BFO entries keep
                            // whatever market type the cache held.
                            value.MarketType = value.Exchange.Split().Length > 1 ? "SPREAD" : "NORMAL";
                        }
                        
                        if (!m_frmMain.ContractDictionary.ContainsKey(value.Exchange))
                        {
                            m_frmMain.ContractDictionary[value.Exchange] = new Dictionary<string, Contract>();
                        }

                        // Unlike the download paths, a cached entry overwrites any contract
                        // already stored under the same token.
                        m_frmMain.ContractDictionary[value.Exchange.Trim()][value.Token] = value;
                    }
                    if (increaseExchangeCount)
                        _exchangesDownloadedComplete++;

                    return true;
                }
                catch (Exception)
                {
                    // The stream is closed before the delete so the file is no longer held open.
                    // The failing cache is then removed, so the next call returns false at the
                    // existence check.
                    s.Close();
                    File.Delete(file);
                    // remove the exchanges from ContractDictionary if present
                    m_frmMain.ContractDictionary.Clear();
                    OutputWindow1.DisplayOrdersAndAlerts("Quick Login not possible, fetching contracts for " + exchange, OutputWindow.OutputIcon.Report);
                    return false;
                }
            }
        }

        /// <summary>
        /// Decides which types the cache deserializer may create. Types from the assembly holding
        /// Contract are resolved by name. A framework type is accepted only when its assembly name
        /// starts with "mscorlib," and its name before any generic argument bracket is listed.
        /// Everything else throws SerializationException, which makes the caller delete the cache.
        /// </summary>
        private sealed class ContractCacheBinder : SerializationBinder
        {
            /// <summary>
            /// Names are compared after generic arguments are cut off at the first '[', so entries
            /// such as Dictionary`2 carry their arity suffix.
            /// </summary>
            private static readonly string[] AllowedFrameworkTypes =
            {
                "System.String", "System.Boolean", "System.Char", "System.Byte", "System.SByte",
                "System.Int16", "System.UInt16", "System.Int32", "System.UInt32", "System.Int64", "System.UInt64",
                "System.Single", "System.Double", "System.Decimal", "System.DateTime", "System.TimeSpan", "System.Nullable`1",
                "System.Collections.Generic.Dictionary`2", "System.Collections.Generic.KeyValuePair`2",
                "System.Collections.Generic.List`1", "System.Collections.Generic.GenericEqualityComparer`1",
                "System.Collections.Generic.ObjectEqualityComparer`1"
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                var ownAssembly = typeof(Contract).Assembly;
                // Assemblies are matched by simple name only, so another version of the same
                // assembly is accepted. GetType with true throws when the type name is absent.
                if (new System.Reflection.AssemblyName(assemblyName).Name == ownAssembly.GetName().Name)
                    return ownAssembly.GetType(typeName, true);

                // A name such as "System.Collections.Generic.Dictionary`2[[System.String,
                // mscorlib],[M4.Contract, M4]]" is reduced to
                // "System.Collections.Generic.Dictionary`2" for the list lookup.
                var baseTypeName = typeName.Split('[')[0];
                if (assemblyName.StartsWith("mscorlib,", StringComparison.Ordinal) && AllowedFrameworkTypes.Contains(baseTypeName))
                    return Type.GetType(typeName + ", " + assemblyName, true);

                throw new SerializationException("Type not allowed in contract cache: " + typeName);
            }
        }

        #endregion Contract Functions

        #region Contract Events

        private void MarketDataSource_ContractNewScripEvent(string data)
        {
        }

        private void MarketDataSource_ContractRemoveScripEvent(string data)
        {
        }

        #endregion Contract Events
    }
}
