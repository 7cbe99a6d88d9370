/*
 * Row bound to the girls feed list, with one string per RSS item field.
 */
namespace lookbookdotnu
{
    public class girlsfeed
    {

        public string title_g { get; set; }
        public string date_g { get; set; }
        public string link_g { get; set; }
        public string ImgSrc_g { get; set; }
    }
}
