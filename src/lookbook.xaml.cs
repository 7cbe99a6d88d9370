/*
 * Loads four RSS feeds into the page's four lists and opens a tapped row's link in the phone's web
 * browser. When the page loads, each loader starts its own WebClient download. The matching
 * completion handler shows a failed download or badly formed XML in a message box and leaves its
 * list as it was. Otherwise it maps each channel item to a row object and binds the rows to its
 * list. The downloads finish independently and in any order, and each handler writes to only one
 * list.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using System.Xml.Linq; 

using Microsoft.Phone.Tasks;

namespace lookbookdotnu
{
    public partial class PivotPage1 : PhoneApplicationPage
    {

        
        public PivotPage1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// All four downloads start here without waiting for one another, and no handler depends on
        /// another, so the order in which they complete does not matter.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e) {
            loadingmainfeed(); loadingGirlsfeed(); loadingGuysfeed(); loadingtwt();
        }
        /// <summary>
        /// Timeline rows carry a description instead of an image, so this handler reads description
        /// where the other handlers read imageSrc.
        /// </summary>
        private void twt_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e) {
            // When Error is set, the download failed and reading e.Result would throw, so the
            // message is shown and the list keeps its earlier rows.
            if (e.Error != null) {
                MessageBox.Show(e.Error.Message);
                return;
            }

            // Text that is not well-formed XML, such as an HTML error page, is shown the same way
            // and the list stays as it was.
            XElement doc1 = ParseOrShowError(e.Result);
            if (doc1 == null) return;

            // XElement.Parse returns the root element, so Descendants searches below it. Every
            // item under any channel becomes one row, and a feed with no items binds an empty
            // list.
            var query = from item in doc1.Descendants("channel").Descendants("item")
                        select new twitterrss()
                        {
                            titletwt = item.Element("title").Value,
                            pdate = item.Element("pubDate").Value,
                            desctwt = item.Element("description").Value,
                            twlink = item.Element("link").Value
                        };
            // The LINQ query is deferred: the list enumerates it when it binds, and only then are
            // each item's child elements read.
            twtlst.ItemsSource = query;
        }
        private void guysf_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e) {
            if (e.Error != null) {
                MessageBox.Show(e.Error.Message);
                return;
            }

            XElement doc1 = ParseOrShowError(e.Result);
            if (doc1 == null) return;

            // Same mapping as the main feed, but into guysfeed1 rows whose fields end in _b.
            var query = from item in doc1.Descendants("channel").Descendants("item")
                        select new guysfeed1()
                        {
                            title_b = item.Element("title").Value,
                            link_b = item.Element("link").Value,
                            date_b = item.Element("pubDate").Value,
                            ImgSrc_b = item.Element("imageSrc").Value
                        };
            Guyslst.ItemsSource = query;
        }
        private void girlsfeed1_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e) {
            if (e.Error != null) {
                MessageBox.Show(e.Error.Message);
                return;
            }

            XElement doc1 = ParseOrShowError(e.Result);
            if (doc1 == null) return;

            // Same mapping again, into girlsfeed rows whose fields end in _g.
            var query = from item in doc1.Descendants("channel").Descendants("item")
                        select new girlsfeed()
                        {
                            title_g = item.Element("title").Value,
                            link_g = item.Element("link").Value,
                            date_g = item.Element("pubDate").Value,
                            ImgSrc_g = item.Element("imageSrc").Value
                        };
            Girlslst.ItemsSource = query;
        }
        private void mainfeed1_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e) {
            if (e.Error != null) {
                MessageBox.Show(e.Error.Message);
                return;
            }

            XElement doc1 = ParseOrShowError(e.Result);
            if (doc1 == null) return;

            // Each row takes the text of the item's title, link, pubDate and imageSrc elements;
            // pubDate stays the raw string from the feed and is never parsed as a date.
            var query = from item in doc1.Descendants("channel").Descendants("item")
                        select new MainFeedff() {
                            title = item.Element("title").Value,
                            link_Main = item.Element("link").Value,
                            date = item.Element("pubDate").Value,
                            ImgSrc = item.Element("imageSrc").Value
                        };
              Mainfeedlst.ItemsSource = query;
        }
       
        /// <summary>
        /// XElement.Parse throws on text that is not well-formed XML; its message is shown and null
        /// returned instead.
        /// </summary>
        private static XElement ParseOrShowError(string text) {
            try {
                return XElement.Parse(text);
            } catch (System.Xml.XmlException ex) {
                // Only XmlException is caught here, and callers treat a null return as an error
                // already shown to the user.
                MessageBox.Show(ex.Message);
                return null;
            }
        }

        private void Image_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {

        }

        private void Mainfeedlst_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // SelectionChanged also fires when the selection is cleared. SelectedValue is then
            // null and nothing opens. The row's selection is cleared here, so that tapping it
            // again opens it again.
            MainFeedff row = (MainFeedff)Mainfeedlst.SelectedValue;
            if (row == null) return;
            // Setting SelectedIndex to -1 raises SelectionChanged again and re-enters this method,
            // where the null check stops it. Because row was read first, it still holds the tapped
            // item.
            Mainfeedlst.SelectedIndex = -1;
            
            // Show opens the row's link in the phone's built-in web browser.
            WebBrowserTask webTask = new WebBrowserTask();
            webTask.URL = row.link_Main;
            webTask.Show();
            

        }

        /// <summary>
        /// Same tap handling as the main list, but opening link_g.
        /// </summary>
        private void Girlslst_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            girlsfeed row = (girlsfeed)Girlslst.SelectedValue;
            if (row == null) return;
            Girlslst.SelectedIndex = -1;

            WebBrowserTask webTask = new WebBrowserTask();
            webTask.URL = row.link_g;
            webTask.Show();
        }

        /// <summary>
        /// Same tap handling, but opening link_b.
        /// </summary>
        private void Guyslst_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            guysfeed1 row = (guysfeed1)Guyslst.SelectedValue;
            if (row == null) return;
            Guyslst.SelectedIndex = -1;

            WebBrowserTask webTask = new WebBrowserTask();
            webTask.URL = row.link_b;
            webTask.Show();
        }

        /// <summary>
        /// Same tap handling, but opening twlink from the timeline rows.
        /// </summary>
        private void twtlst_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            twitterrss row = (twitterrss)twtlst.SelectedValue;
            if (row == null) return;
            twtlst.SelectedIndex = -1;

            WebBrowserTask webTask = new WebBrowserTask();
            webTask.URL = row.twlink;
            webTask.Show();
        }

        /// <summary>
        /// Each loader makes a new WebClient and subscribes its completion handler before calling
        /// DownloadStringAsync, which returns at once, so the handler is already attached when the
        /// result arrives.
        /// </summary>
        private void loadingmainfeed() {
            WebClient mainfeed1 = new WebClient();
            mainfeed1.DownloadStringCompleted += new DownloadStringCompletedEventHandler(mainfeed1_DownloadStringCompleted);
            mainfeed1.DownloadStringAsync(new Uri("http://lookbook.nu/rss"));
        }
        /// <summary>
        /// Same pattern, with the gender=girls query on the main feed address.
        /// </summary>
        private void loadingGirlsfeed() {
            WebClient girlsfeed1 = new WebClient();
            girlsfeed1.DownloadStringCompleted += new DownloadStringCompletedEventHandler(girlsfeed1_DownloadStringCompleted);
            girlsfeed1.DownloadStringAsync(new Uri("http://lookbook.nu/rss?gender=girls"));
        }
        private void loadingGuysfeed() {
            WebClient guysf = new WebClient();
            guysf.DownloadStringCompleted += new DownloadStringCompletedEventHandler(guysf_DownloadStringCompleted);
            guysf.DownloadStringAsync(new Uri("http://lookbook.nu/rss?gender=guys"));
        }
        private void loadingtwt() {
            WebClient twt = new WebClient();
            twt.DownloadStringCompleted += new DownloadStringCompletedEventHandler(twt_DownloadStringCompleted);
            twt.DownloadStringAsync(new Uri("http://twitter.com/statuses/user_timeline/lookbookdotnu.rss"));
        }
    }
}
