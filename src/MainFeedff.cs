/*
 * Row for the main feed list, with each string holding one RSS item field as it was read.
 */
namespace lookbookdotnu {
    public class MainFeedff {

    
        public string title { 
            get; set; }
        public string date { 
            get; set; }
        public string link_Main { 
            get; set; }
        public string ImgSrc { 
            get; set; }
 }
}
