/*
 * Row bound to the guys feed list, with one string per RSS item field.
 */
namespace lookbookdotnu

{
    public class guysfeed1
    {
        public string title_b { get; set; }
        public string date_b { get; set; }
        public string link_b { get; set; }
        public string ImgSrc_b { get; set; }
    }
}
