/*
 * Drives the shared browser through marketplace searches and turns each listing page into a
 * Database.Car. startScrape rotates the term list so the last-used term comes first, then
 * LoadRandomTerms crosses it with every year in the range into a shuffled RandomTerms list.
 * startRandomScrape feeds each entry to getResult, which loads a results page and hands its HTML
 * to ExtractLinks; addItem skips URLs already in Database.visited and calls getCar, which parses
 * the listing and rejects it on title, year, region or photo checks. Accepted cars go into
 * Database.found and this instance's found list and are uploaded when _upload is set, while cars
 * whose photo failed are queued in retry and fetched again after the main pass. Every loop polls
 * cancel and _bw.CancellationPending, so _bw must be assigned (startScrape does it) before any
 * search method runs.
 */
using HtmlAgilityPack;
using PuppeteerSharp;
using PuppeteerSharp.Input;
using PuppeteerSharp.Media;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Web;

namespace AutoScrape
{
    /// <summary>
    /// Holds the settings of one scrape run in its public fields, which startScrape overwrites on
    /// each call.
    /// </summary>
    public class FacebookAutoScraper:IDisposable
    {
        


        /// <summary>
        /// Shared pattern for ReplaceWhitespace: matches each run of one or more whitespace
        /// characters.
        /// </summary>
        private static readonly Regex sWhitespace = new Regex(@"\s+");
        /// <summary>
        /// Static because the static getImage uploads through it, so image uploads work only after
        /// startScrape has created it for the selected region.
        /// </summary>
        public static Server _server;
        public bool cancel = false;
        /// <summary>
        /// Every car this instance accepted, added even when Database.found already holds a car
        /// with the same id.
        /// </summary>
        public List<Database.Car> found = new List<Database.Car>();
        CarAutoModels carTypes = new CarAutoModels();
        /// <summary>
        /// startScrape resets it to false; when true, getCar skips the title check and
        /// startFacebookScrape steps through years by 5 instead of 2.
        /// </summary>
        public bool _newlistings = false;
        /// <summary>
        /// HTML-encoded "year term" text of the current search; getResult passes this field, not
        /// its own argument, on to ExtractLinks and so to the title check in getCar.
        /// </summary>
        public string SearchTerm = "";
        public string SearchType = "";
        public string lastModel = "";
        /// <summary>
        /// Progress marker overwritten by the year loops; startFacebookScrape resets it to _endYear
        /// when it has fallen below _startYear.
        /// </summary>
        public int lastYear = 2000;
        public int _startYear = 2015;
        public int _endYear = 2025;
        /// <summary>
        /// Sent as the radiusKM query parameter of every search URL.
        /// </summary>
        public int _searchRadius = 0;
        /// <summary>
        /// Entries of the form "year term", built and shuffled by LoadRandomTerms.
        /// </summary>
        public List<string> RandomTerms = new List<string>();
        /// <summary>
        /// Cars whose photo could not be saved, with the term and type needed to fetch them again.
        /// </summary>
        public List<Database.SearchCar> retry = new List<Database.SearchCar>();
        public  List<string> models;
        public BackgroundWorker _bw;

        /// <summary>
        /// Exclusive upper bound in seconds for the pauses between searches: rnd.Next(3, 20) gives
        /// 3 to 19 seconds.
        /// </summary>
        int maxDelay = 20;
        public bool _upload = false;
        /// <summary>
        /// Lowercased region name; the value "toronto" turns on the Quebec city filter in getCar.
        /// </summary>
        public string _region;

        public FacebookAutoScraper()
        {
            Singleton.logInfoDebug("Creating Facebook Scrape");
        }


        /// <summary>
        /// Builds one entry per year and term, years outer, then shuffles the list by sorting on
        /// random keys. With years 2015 to 2016 and terms civic and f150 it yields "2015 civic",
        /// "2015 f150", "2016 civic" and "2016 f150" in random order. An empty term list or
        /// _startYear above _endYear leaves RandomTerms empty, so the scrape does nothing.
        /// </summary>
        public void LoadRandomTerms(List<string> searchTerms)
        {
            
            RandomTerms.Clear();
            for (int year = _startYear; year <= _endYear; year++)
            {
                for (int a = 0; a < searchTerms.Count; a++)
                {
                    RandomTerms.Add(year.ToString()+" "+searchTerms[a]);
                }
                
            }
            Random rng = new Random();
            RandomTerms = RandomTerms.OrderBy(_ => rng.Next()).ToList();
        }


        /// <summary>
        /// Returns false only when an exception escapes; cancellation still returns true. The
        /// lastYear argument is stored but the random pass does not read it.
        /// </summary>
        public async Task<bool> startScrape(
                                                    BackgroundWorker bw,
                                                    List<string> searchTerms, 
                                                    string selectedRegion, 
                                                    string lastTerm, 
                                                    int lastYear, 
                                                    bool newListings, 
                                                    int startYear, 
                                                    int endYear,
                                                    int searchRadius,
                                                    bool upload
            )
        {
            try
            {
                _server = new Server(selectedRegion);
                _bw = bw;
                _newlistings = false;
                _startYear = startYear;
                _endYear = endYear;
                _region = selectedRegion.ToLower();
                _searchRadius = searchRadius;
                _upload = upload;
                Singleton.logInfoDebug("Starting Facebook Scrape");

                List<string> newTerms = new List<string>();
                // Rotates the list to resume at lastTerm: terms [a, b, c] with lastTerm b become
                // [b, c, a]; an unknown lastTerm keeps the original order.
                int idx = searchTerms.IndexOf(lastTerm);
                if(idx == -1)
                {
                    idx = 0;
                }

                for(int a = idx;a<searchTerms.Count; a++)
                {
                    newTerms.Add(searchTerms[a]);
                }

                for (int a = 0; a < idx; a++)
                {
                    newTerms.Add(searchTerms[a]);
                }
                this.lastYear = lastYear;

                LoadRandomTerms(newTerms);
                await startRandomScrape(selectedRegion);

                // Cars queued by getCar because their photo failed are fetched again with the term
                // and type they were stored with, once each; a car that fails again is queued
                // again but not reached by this loop, so a photo that never loads cannot hold it.
                for(int i = 0, queued = retry.Count; i<queued; i++)
                {
                    Database.Car car = await getCar(retry[i].car, retry[i].searchType, retry[i].searchTerm);

                    // only adding car to db, if it's not already there
                    if (car != null)
                    {
                        // Database.found is deduplicated by listing id, while this instance's
                        // found list and the upload take every car.
                        if (!Database.found.Any(z => z.id == car.id))
                        {
                            Singleton.logInfoDebug("Adding Facebook car");
                            Database.found.Add(car);
                        }

                        found.Add(car);

                        if (_upload)
                        {
                            await _server.AddCarModelAsync(car);
                        }
                    }



                    if (_bw.CancellationPending)
                    {
                        return true;
                    }
                }

                return true;
            }
            catch(Exception e)
            {

                return false;
            }
        }

        /// <summary>
        /// Types the credentials into the login form, submits, then blocks the thread for a fixed
        /// 15 seconds before closing the tab; later pages open on the same Singleton.browser. Any
        /// selector missing throws, closes the tab and returns false.
        /// </summary>
        public  async Task<bool> FacebookLogin(string username, string password)
        {
            IPage page = await Singleton.browser.NewPageAsync();
            try
            {
                Singleton.logInfoDebug("Logging on to Facebook");
                await page.GoToAsync(Singleton.settings.facebookUrl);

                await page.TypeAsync("input#email", username);
                await page.TypeAsync("input#pass", password);
                await page.ClickAsync("button[name=\"login\"]");
                System.Threading.Thread.Sleep(15000);


                await page.CloseAsync();

                return true;
            }
            catch(Exception e)
            {
                await page.CloseAsync();
                Singleton.logError("Facebook login error "+e.Message);
                return false;
            }
        }

        /// <summary>
        /// Opens a tab on a fixed item page and leaves it open.
        /// </summary>
        public async Task<bool> GotoMarketplace()
        {
            var page = await Singleton.browser.NewPageAsync();
            await page.GoToAsync(Singleton.settings.facebookUrl + "/marketplace/item/1025367772570019");
            return true;
        }

        /// <summary>
        /// Clicks every button whose class contains "--slot-available", then the button named
        /// "Allow all cookies" and waits 5 seconds. If that button is absent, ClickAsync throws,
        /// the tab is closed and false is returned.
        /// </summary>
        public async Task<bool> CookieCheck()
        {
            var page = await Singleton.browser.NewPageAsync();
            try
            {
                Singleton.logInfoDebug("Checking facebook cookies");
                await page.GoToAsync(Singleton.settings.facebookUrl);


                var headlessElements = await page.QuerySelectorAllAsync("button[class*=\"--slot-available\"]");

                foreach (var e in headlessElements)
                {
                    await e.ClickAsync();
                }

                var content = await page.EvaluateExpressionAsync<string>("document.body.innerHTML");

                await page.ClickAsync("button[name=\"Allow all cookies\"]");
                System.Threading.Thread.Sleep(5000);


                await page.CloseAsync();

                return true;
            }
            catch (Exception e)
            {
                await page.CloseAsync();

                Singleton.logError("Facebook login error " + e.Message);
                return false;
            }

            
        }

        /// <summary>
        /// Region is lowercased and HTML-encoded on every pass; each inner call gets the list index
        /// in the year position and an empty type.
        /// </summary>
        public async Task<bool> doRandomSearch(string selectedRegion)
        {



            for (int a = 0; a < RandomTerms.Count; a++)
            {
                string region = System.Net.WebUtility.HtmlEncode(selectedRegion.ToLower());
                if (cancel || _bw.CancellationPending)
                {
                    return true;
                }

                for (int index = 0; index < RandomTerms.Count; index++)
                {
                    lastYear = index;


                    await getResult(index, RandomTerms[index], region, "");
                }

                if (_bw.CancellationPending)
                {
                    return true;
                }

            }
            return true;
        }

        /// <summary>
        /// Runs one search per RandomTerms entry with a random 3 to 19 second pause first; any
        /// exception ends the whole pass and returns false.
        /// </summary>
        public async Task<bool> startRandomScrape(string selectedRegion)
        {
            try
            {
                for (int a = 0; a < RandomTerms.Count; a++)
                {
                    string searchTerm = System.Net.WebUtility.HtmlEncode(RandomTerms[a]);
                    string region = System.Net.WebUtility.HtmlEncode(selectedRegion.ToLower());
                    if (cancel || _bw.CancellationPending)
                    {
                        return true;
                    }
                    SearchTerm = searchTerm;

                    int year=2025;
                    // Entries from LoadRandomTerms begin with a four-digit year, so "2018 civic"
                    // gives year 2018, Substring(4) gives " civic" and Substring(5) gives "civic",
                    // which selects the type through carTypes.getTypes.
                    int.TryParse(searchTerm.Substring(0, 4), out year);

                    Singleton.logInfoDebug("Searching Facebook for " + RandomTerms[a] + " in " + region);
                    Random rnd = new Random();
                    Thread.Sleep(rnd.Next(3, maxDelay) * 1000);
                    await getResult(year, RandomTerms[a].Substring(4), region, carTypes.getTypes(RandomTerms[a].Substring(5)));

                    if (_bw.CancellationPending)
                    {
                        return true;
                    }

                }
                return true;
            }
            catch(Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Searches each term across the year range from newest to oldest, recording lastModel and
        /// lastYear as it goes so a caller can see how far it got.
        /// </summary>
        public async Task<bool> startFacebookScrape(List<String>searchTerms, string selectedRegion)
        {
            try
            {
                for (int a = 0; a < searchTerms.Count; a++)
                {
                    lastModel = searchTerms[a];
                    string searchTerm = System.Net.WebUtility.HtmlEncode(searchTerms[a]);
                    string region = System.Net.WebUtility.HtmlEncode(selectedRegion.ToLower());
                    if(cancel || _bw.CancellationPending)
                    {
                        return true;
                    }
                    SearchTerm = searchTerm;
                    SearchType = carTypes.getTypes(searchTerms[a]);

                    if(lastYear< _startYear)
                    {
                        lastYear = _endYear;
                    }
                    // With years 2015 to 2025, step 2 searches 2025, 2023, 2021, 2019, 2017 and
                    // 2015; step 5 searches 2025, 2020 and 2015, so years in between are only
                    // reached through results of neighbouring queries.
                    int step = 2;
                    if(_newlistings)
                    {
                        step = 5;
                    }
                    for (int year = _endYear; year >= _startYear; year-=step)
                    {
                        Singleton.logInfoDebug("Searching Facebook for "+ searchTerms[a] + " in "+region);
                        Random rnd = new Random();
                        Thread.Sleep(rnd.Next(3,maxDelay) * 1000);
                        lastYear = year;
                        await getResult(year, searchTerm, region, carTypes.getTypes(searchTerms[a]));
                    }

                    if (_bw.CancellationPending)
                    {
                        return true;
                    }

                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Waits 3 to 29 seconds, opens a results page and passes its body HTML to ExtractLinks. It
        /// always returns true; a failure only closes the tab, so one bad search does not stop the
        /// calling loop.
        /// </summary>
        public async Task<bool> getResult(int year, string searchTerm, string region, string searchType)
        {
            var page = await Singleton.browser.NewPageAsync();

            Random rnd = new Random();
            Thread.Sleep(rnd.Next(3, 30) * 1000);
            try
            {
                if (cancel || _bw.CancellationPending)
                {
                    await page.CloseAsync();
                    return true;
                }

                // The query asks for listings posted today, newest first, within the set radius;
                // the text is "year term" URL-encoded after the region was already HTML-encoded by
                // the caller.
                string url = Singleton.settings.facebookUrl + "/marketplace/" + region + "/search?daysSinceListed=0&exact=false&radiusKM="+_searchRadius.ToString()+"&sortBy=creation_time_decend&query=" + System.Net.WebUtility.UrlEncode(year.ToString() + " " + searchTerm);

                await page.GoToAsync(url);
                if (cancel || _bw.CancellationPending)
                {
                    await page.CloseAsync();
                    return true;
                }

                var content = await page.EvaluateExpressionAsync<string>("document.body.innerHTML");

                await ExtractLinks(content,year,searchType,SearchTerm);

                await page.CloseAsync();
            }
            catch(Exception e)
            {
                await page.CloseAsync();
            }
            

            return true;
        }


        /// <summary>
        /// Each scroll step awaits the next one recursively, so a full run is 400 nested awaits
        /// with a 100 ms blocking pause each. After every step the whole body is parsed again
        /// through ExtractLinks with year 0; addItem's visited check keeps repeated links from
        /// being fetched twice.
        /// </summary>
        public async Task<bool> ScrollPage(IPage page)
        {
            // Scroll down the page up to 400 times, 50 pixels at a time.
            int max = 0;
            Func<Task> scroll = null;

            scroll = async () => {
                Console.WriteLine("Scrolling");
                await page.EvaluateExpressionAsync("window.scrollBy({top:50,behavior:'smooth'})");
                if (cancel || _bw.CancellationPending)
                {
                    return;
                }
                var content = await page.EvaluateExpressionAsync<string>("document.body.innerHTML");

                
                await ExtractLinks(content,0,SearchType,SearchTerm);
                Thread.Sleep(100);
                if (++max < 400 && !cancel)
                {
                   
                    await scroll();
                }

                return;
            };

            await scroll();

            return true;
        }

        /// <summary>
        /// Collapses each whitespace run into one replacement, so "2018 civic  lx" with "_" becomes
        /// "2018_civic_lx"; on an exception such as null input it returns the input unchanged.
        /// </summary>
        public static String ReplaceWhitespace(String input, String replacement)
        {
            try
            {
                return sWhitespace.Replace(input, replacement);
            }
            catch(Exception e)
            {
                return input;
            }
        }

  

        

        /// <summary>
        /// Saves a copy of each results page to the cache directory, then sends every link that
        /// contains "marketplace/item" to addItem one at a time, so all new listings on a page are
        /// fetched in sequence. Returns false when the page has no links or parsing throws.
        /// </summary>
        private async Task<bool> ExtractLinks(string html, int year, string searchType, string searchTerm)
        {
            try
            {
                HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                doc.LoadHtml(html);

                System.IO.File.WriteAllText(Singleton.cacheDir + "Find_" + ReplaceWhitespace(year.ToString()+" "+searchTerm,"_") + Guid.NewGuid().ToString() + ".html", html);
                if (doc.DocumentNode.SelectNodes("//a[@href]") == null)
                {
                    return false;
                }
                foreach (HtmlNode link in doc.DocumentNode.SelectNodes("//a[@href]"))
                {
                    string content = link.GetAttributeValue("href", string.Empty);
                    // Strips the "%3AD/" fragment and cuts at "/?ref", so
                    // "/marketplace/item/123/?ref=search" becomes "/marketplace/item/123" and the
                    // same item found by different searches yields one URL.
                    content = content.Replace("%3AD/", "");

                    int idx = content.IndexOf("/?ref");
                    if (idx > 0)
                    {
                        content = content.Substring(0, idx);
                    }
                    Singleton.logInfoDebug("Facebook extracted link " + content);
                    if (content.Contains("marketplace/item"))
                    {

                        await addItem(content,searchType,searchTerm);
                    }
                }

                return true;

            }
            catch (Exception e)
            {
                return false;
            }
        }

        

        /// <summary>
        /// Expects a root-relative link, which it prefixes with the site origin. The URL is added
        /// to Database.visited before fetching, so a listing getCar rejects is not fetched again
        /// when it reappears; cancelling at this point leaves it marked visited but unfetched.
        /// </summary>
        private async Task<bool> addItem(String link, string searchType, string searchTerm)
        {
            try
            {
                Database.Car c = new Database.Car();
                c.url = Singleton.settings.facebookUrl + link;
                int result = 0;

                lock (Database.visited)
                {
                    result = Database.visited.IndexOf(c.url);
                }

                if (result < 0)
                {
                    Singleton.logInfoDebug("Facebook searching " + c.url);
                    Database.visited.Add(c.url);
                    if( (cancel || _bw.CancellationPending))
                    {
                        return true;
                    }

                    c = await getCar(c,searchType,searchTerm);
                    // only adding car to db, if it's not already there
                    if (c != null)
                    {

                        if (!Database.found.Any(z => z.id == c.id))
                        {
                            Singleton.logInfoDebug("Facebook adding " + c.url);
                            Database.found.Add(c);
                        }

                        found.Add(c);

                        if(_upload)
                        {
                            await _server.AddCarModelAsync(c);
                        }
                    }

                    
                }
            }
            catch(Exception e)
            {
                Singleton.logError("Facebook addItem error " + e.Message + " " + link);
                return false;
            }

            return true;
        }



        /// <summary>
        /// Yields non-overlapping positions, so "aaaa" searched for "aa" gives 0 and 2. Being an
        /// iterator, the empty-value check runs only when enumeration starts, not at the call.
        /// </summary>
        public static IEnumerable<int> AllIndexesOf(string str, string value)
        {
            if (String.IsNullOrEmpty(value))
                throw new ArgumentException("the string to find may not be empty", "value");
            for (int index = 0; ; index += value.Length)
            {
                index = str.IndexOf(value, index);
                if (index == -1)
                    break;
                yield return index;
            }
        }

        /// <summary>
        /// Commas are removed first so "45,000" reads as 45000. For each occurrence of key, the
        /// digits among the next 25 characters are joined and parsed, and the first positive value
        /// is returned: "Driven 45,000 km" gives 45000. An occurrence with no digits makes
        /// double.Parse throw, which ends the search, logs and returns 0.
        /// </summary>
        public double ExtractNumber(string html, string key)
        {
            try
            {
                string content = html.Replace("\"", "");
                                content = html.Replace(",", "");
                IEnumerable<int> indexes = AllIndexesOf(content, key);
                double number = 0;

                foreach (int index in indexes)
                {
                    if (index > -1)
                    {
                        string num = "";
                        for (int a = index + key.Length; a < index + key.Length + 25; a++)
                        {
                            if (Char.IsNumber(content[a]))
                            {
                                num += content[a].ToString();
                            }
                        }
                        number = double.Parse(num, CultureInfo.InvariantCulture);
                        if (number > 0)
                        {
                            return number;
                        }
                    }

                }

                return number;
            }
            catch (Exception e)
            {
                Singleton.logError("Facebook extractNumber() error, text:" + html + " error:" + e.Message);
                return 0;
            }
        }

        /// <summary>
        /// Keeps only digit characters and parses them, so "CA$12,500" gives 12500. Null, empty or
        /// digit-free text throws inside and returns 0, which getCar reads as not found.
        /// </summary>
        public double ConvertNumber(string text)
        {
            try
            {
                string content = "";
                for (int a = 0; a < text.Length; a++)
                {
                    if (Char.IsNumber(text[a]))
                    {
                        content += text[a].ToString();
                    }
                }

                return (double.Parse(content, CultureInfo.InvariantCulture));
            }
            catch (Exception e)
            {
                Singleton.logError("Facebook convertNumber() error text:" + text + " error:" + e.Message);
                return 0;
            }

        }

        /// <summary>
        /// Returns the text after the first occurrence of key up to where the two-character end
        /// sequence begins, or "" when key is absent. Only end[0] and end[1] are compared, so end
        /// needs at least two characters.
        /// </summary>
        public String ExtractText(string html, string key, string end)
        {
            try
            {
                int index = html.IndexOf(key);
                if (index > -1)
                {
                    string text = "";
                    for (int a = index + key.Length; a < html.Length; a++)
                    {
                        if (html[a] == end[0] && html[a + 1] == end[1])
                        {
                            break;
                        }

                        text += html[a].ToString();
                    }
                    return text;
                }
            }
            catch (Exception e)
            {
                Singleton.logError("Facebook extractText1() error html:"+html+" error:"+e.Message);
                return "";
            }
            return "";
        }

        /// <summary>
        /// Same as the three-argument form but stops at the next double quote, which ends a JSON
        /// string value such as a formatted price.
        /// </summary>
        public String ExtractText(string html, string key)
        {
            try
            {
                int index = html.IndexOf(key);
                if (index > -1)
                {
                    string text = "";
                    for (int a = index + key.Length; a < html.Length; a++)
                    {
                        if (html[a] == '"')
                        {
                            break;
                        }

                        text += html[a].ToString();
                    }
                    return text;
                }
            }
            catch (Exception e)
            {
                Singleton.logError("Facebook extractText2() error html:" + html + " error:" + e.Message);
                return "";
            }
            return "";
        }
        /// <summary>
        /// Downloads the image bytes, decodes them with System.Drawing and saves under appDir as id
        /// plus ".bmp"; when upload is set it also sends the image through the static _server. Any
        /// download, decode or save error returns false, which makes getCar queue the car in retry.
        /// </summary>
        public static  bool getImage(string url,  string id, string cpath, bool upload)
        {

            try
            {
                string path = Singleton.appDir + id + ".bmp";

                using WebClient client = new WebClient();
                using Stream s = new MemoryStream(client.DownloadData(url));

                using Image image = Image.FromStream(s);

                image.Save(path);

                if(upload)
                {
                    _server.saveImageBlob(id, image);
                }


                return true;
            }
            catch (Exception e)
            {
                Singleton.logError("Scrape Error: Facebook getImage() error " + e.Message+" "+ cpath);
                return false;
            }
        }

        /// <summary>
        /// Scores the lowercased description against three keyword lists worth 3, 2 and 1 points.
        /// An entry containing commas is a group that scores once if any member matches; a plain
        /// entry is matched as stored, so only its lowercase form can match. With rank1 ["one
        /// owner", "no accidents,accident free"], "One owner, accident free" scores 3 + 3 = 6.
        /// Spaces after commas are kept, so "a, b" looks for " b". An empty description loses 10
        /// points, and a null one returns 0.
        /// </summary>
        public  int CalculateRank(string description)
        {
            try
            {
                int rank = 0;
                description = description.ToLower();
                for (var a = 0; a < Singleton.settings.rank1.Count; a++)
                {
                    if (Singleton.settings.rank1[a].IndexOf(",") > -1)
                    {
                        string[] array = Singleton.settings.rank1[a].Split(',');
                        for (int i = 0; i < array.Length; i++)
                        {
                            if (description.ToLower().Contains(array[i].ToLower()))
                            {
                                rank += 3;
                                break;
                            }

                        }
                    }
                    else
                    if (description.ToLower().Contains(Singleton.settings.rank1[a]))
                    {
                        rank += 3;
                    }
                }

                for (var a = 0; a < Singleton.settings.rank2.Count; a++)
                {
                    if (Singleton.settings.rank2[a].IndexOf(",") > -1)
                    {
                        string[] array = Singleton.settings.rank2[a].Split(',');
                        for (int i = 0; i < array.Length; i++)
                        {
                            if (description.ToLower().Contains(array[i].ToLower()))
                            {
                                rank += 2;
                                break;
                            }

                        }
                    }
                    else
                    if (description.ToLower().Contains(Singleton.settings.rank2[a]))
                    {
                        rank += 2;
                    }

                }
                for (var a = 0; a < Singleton.settings.rank3.Count; a++)
                {
                    if (Singleton.settings.rank3[a].IndexOf(",") > -1)
                    {
                        string[] array = Singleton.settings.rank3[a].Split(',');
                        for (int i = 0; i < array.Length; i++)
                        {
                            if (description.ToLower().Contains(array[i].ToLower()))
                            {
                                rank += 1;
                                break;
                            }

                        }
                    }
                    else
                    if (description.ToLower().Contains(Singleton.settings.rank3[a]))
                    {
                        rank += 1;
                    }
                }

                if (string.IsNullOrEmpty(description))
                    rank -= 10;

                return rank;
            }catch(Exception e)
            {
                return 0;
            }
        }

        /// <summary>
        /// Requires every space-separated word to appear somewhere in the title, case-insensitively
        /// and as a substring: "civic lx" matches "2018 Honda Civic LX". An empty words string
        /// passes because IndexOf of "" is 0.
        /// </summary>
        public bool WordsInTitle(string title, string words)
        {
            title = title.ToLower();
            words = words.ToLower();
            foreach(string word in words.Split(' '))
            {
                if(title.IndexOf(word) == -1)
                {
                    return false;
                }
            }


            return true;
        }

        /// <summary>
        /// Reads backwards from two characters before the phrase to the nearest double quote, so
        /// "\"12 hours ago" gives 12. Text that is not a whole number returns 0.
        /// </summary>
        public int ExtractTime(string html, string phrase)
        {
            int i = html.IndexOf(phrase) - 2;
            string num = "";
            while (html[i] != '"')
            {
                num = html[i].ToString() + num;
                i--;
            }
            int number = 0;
            if (int.TryParse(num, out number))
            {
                return number;
            }
            return 0;

        }


        /// <summary>
        /// Loads one listing, caches its HTML under cpath and fills price, mileage, description,
        /// rank, id, year, title, city, posting age and photo. It returns null and closes the tab
        /// when the title is missing, the first search word is not in the title, the year is
        /// outside the range, a Toronto search finds a Quebec city, or the photo is missing or not
        /// saved; only the last of these queues a retry.
        /// </summary>
        public async Task<Database.Car> getCar(Database.Car c, string searchType, string searchTerm)
        {
            var page = await Singleton.browser.NewPageAsync();
            string cpath = Guid.NewGuid().ToString() + ".html";
            try
            {
                // With interception on, every request must be continued or aborted; media requests
                // are aborted so video and audio are not downloaded.
                await page.SetRequestInterceptionAsync(true);

                page.Request += (sender, e) =>
                {
                    if (e.Request.ResourceType == PuppeteerSharp.ResourceType.Media)
                        e.Request.AbortAsync(RequestAbortErrorCode.Failed);
                    else
                        e.Request.ContinueAsync();
                };

                await page.GoToAsync(c.url, WaitUntilNavigation.DOMContentLoaded);

                var content = await page.GetContentAsync();
                // cpath appears in every log line for this listing, so a failure can be matched to
                // its saved page.
                System.IO.File.WriteAllText(Singleton.cacheDir + cpath, content);

                Singleton.logInfoDebug("Scrape Saving: " + cpath + " to cache");
                HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                // Decoding entities first lets the literal JSON patterns below match.
                content = System.Web.HttpUtility.HtmlDecode(content);

                // Three embedded price fields are tried in order, each only while the price is
                // still 0, which is what ConvertNumber returns when a field is absent.
                c.price = ConvertNumber(ExtractText(content, "SINGLE_QUANTITY\",\"formatted_price\":{\"text\":\""));
                if (c.price == 0)
                {
                    c.price = ConvertNumber(ExtractText(content, "\"listing_price\":{\"formatted_amount_zeros_stripped\":\"CA$"));
                }
                if (c.price == 0)
                {
                    c.price = ConvertNumber(ExtractText(content, "\"EVERGREEN\",\"formatted_price\":{\"text\":\"CA"));
                }


                c.mileage = ExtractNumber(content, "Driven ");

                // Description comes from both the listing JSON and the meta description tag, and
                // the longer one wins.
                c.description = ExtractText(content, "_description\":{\"text\":\"", "\"}");
                string metaDescription = ExtractText(content, "name=\"description\" content=\"", "\">");


                if (metaDescription.Length > c.description.Length)
                {
                    c.description = metaDescription;
                }

                if (string.IsNullOrEmpty(c.description))
                {
                    Singleton.logError("Description is empty for " + c.url);
                }

                // Rank is computed before the placeholder text is added, so an empty description
                // still gets the 10-point penalty.
                c.rank = CalculateRank(c.description);
                if (string.IsNullOrEmpty(c.description))
                {
                    c.description = c.description + " ** dealer D# **";
                }
                doc.LoadHtml(content);
                if (doc.DocumentNode.SelectNodes("//body//h1") != null)
                {
                    // Id is the last URL segment without its query, so
                    // ".../marketplace/item/123456?x=1" gives "123456"; it keys both
                    // Database.found and the saved image file.
                    string[] urlTokens = c.url.Split('/');
                    c.id = urlTokens[urlTokens.Length - 1];
                    if (c.id.Contains('?'))
                    {
                        c.id = c.id.Split('?')[0];
                    }

                    // Every h1 overwrites year and title, so the last heading wins. A first word
                    // that is not a number leaves year 0, which later fails the year range. The
                    // +10 bonus applies when the current year minus the model year is below 10: a
                    // difference of 9 earns it, 10 does not.
                    foreach (var node in doc.DocumentNode.SelectNodes("//body//h1"))
                    {

                        c.year = 0;
                        try
                        {

                            //2022 Ford F-150 Lightning
                            int year = 0;
                            int.TryParse(node.InnerText.Split(' ')[0], out year);
                            c.year = year;
                            c.title = node.InnerText;

                            if ((DateTime.Now.Year - year) < 10)
                            {
                                c.rank = c.rank + 10;
                            }
                        }
                        catch(Exception e)
                        {

                        }
                    }
                }

                if(c.title == null)
                {
                    await page.CloseAsync();
                    Singleton.logError("Scrape Error: Title could not be extracted " + cpath);
                    return null;
                }

                // With SearchTerm "2018 civic" the first word is "2018", so the title must contain
                // the year; hyphens and underscores are turned into spaces first.
                searchTerm = searchTerm.Replace("-", " ");
                searchTerm = searchTerm.Replace("_", " ");
                string[] searchTerms = searchTerm.ToLower().Split(' ');


                // only restricting by first word because model is unkown
                if ( (c.title == null || !WordsInTitle(c.title, searchTerms[0])) && !_newlistings)
                {
                    await page.CloseAsync();

                    Singleton.logInfoDebug("Scrape Error: Title does not match search terms " + cpath);
                    return null;
                }
                else if (c.year < _startYear)
                {
                    await page.CloseAsync();
                    Singleton.logError("Scrape Error: Does not match selected year range " + cpath);
                    return null;
                }
                else if (c.year > _endYear)
                {
                    await page.CloseAsync();
                    Singleton.logError("Scrape Error: Does not match selected year range " + cpath);
                    return null;
                }

                // City is the display name of the listing location.
                c.city = ExtractText(content, "buy_location\":{\"display_name\":\"", "\",");
                if(_region == "toronto")
                {
                    if(c.city.ToLower().Contains("quebec"))
                    {
                        await page.CloseAsync();
                        Singleton.logError(" Scrape Error:Toronto selected but Quebec found "+cpath);
                        return null;
                    }
                }

                // The first phrase found anywhere on the page in this order decides the age, so
                // "Last 24 hours" is tested before "hours ago" and "hours ago" before "hour ago";
                // "3 days ago" gives now minus 3 days. A page with none of the phrases is dated 90
                // days back.
                if (content.Contains("Last 24 hours"))
                {
                    c.facebookFound = DateTime.Now.AddDays(-1);
                }
                else
                if (content.Contains("hours ago"))
                {
                    c.facebookFound = DateTime.Now.AddHours(-ExtractTime(content, "hours ago"));
                }
                else if (content.Contains("hour ago"))
                {
                    c.facebookFound = DateTime.Now.AddHours(-1);
                }
                else if (content.Contains("minutes ago"))
                {
                    c.facebookFound = DateTime.Now.AddMinutes(-ExtractTime(content, "minutes ago"));
                }
                else if (content.Contains("weeks ago"))
                {
                    c.facebookFound = DateTime.Now.AddDays(-7 * ExtractTime(content, "weeks ago"));
                }
                else if (content.Contains("a week"))
                {
                    c.facebookFound = DateTime.Now.AddDays(-7);
                }
                else if (content.Contains("days ago"))
                {
                    c.facebookFound = DateTime.Now.AddDays(-ExtractTime(content, "days ago"));
                }
                else if (content.Contains("day ago"))
                {
                    c.facebookFound = DateTime.Now.AddDays(-1);
                }
                else
                {
                    c.facebookFound = DateTime.Now.AddDays(-90);
                }


                // The photo is the first img source whose URL does not contain "video".
                var output = doc.DocumentNode.Descendants("img")
                     .Select(e => e.GetAttributeValue("src", null))
                         .Where(s => !String.IsNullOrEmpty(s) && !s.ToLower().Contains("video"));


                if (output.Any())
                {
                    c.image = output.First();
                    if (getImage(c.image, c.id, cpath,_upload) == false)
                    {
                        // The retry entry keeps the normalised search term and the search type
                        // so startScrape can call getCar again with them.
                        retry.Add(new Database.SearchCar(c, searchTerm,searchType));
                        await page.CloseAsync();
                        Singleton.logError("Scrape Error: Image could not be saved " + cpath);
                        return null;
                    }

                    
                }
                else
                {
                    await page.CloseAsync();
                    Singleton.logError("Scrape Error: No images found " + cpath);
                    return null;
                }


                // dateFound is the scrape time, while facebookFound is the estimated posting time.
                c.dateFound = DateTime.Now;
                c.type = searchType;
                await page.CloseAsync();

                Singleton.logInfoDebug("Facebook scrape returning car " + c.title);

                Singleton.logError("Scrape Success: Adding to local database " + cpath);


                return c;


                
            }
            catch (Exception e)
            {
                // Any parse or navigation exception closes the tab and returns null without
                // queuing a retry.
                await page.CloseAsync();
                Singleton.logError("Scrape Error: Parse exception " + e.Message+" "+cpath);
                return null;
            }
        }

        /// <summary>
        /// Holds no resources of its own; pages are opened and closed per call, and the browser
        /// belongs to Singleton.
        /// </summary>
        public void Dispose()
        {
            
        }
    }
}
