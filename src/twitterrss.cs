/*
 * Row for the timeline list, holding the item's title, description, raw pubDate and link.
 */
namespace lookbookdotnu
{
    public class twitterrss
    {
        public string titletwt { get; set; }
        public string desctwt{ get; set; }
        public string pdate{ get; set; }
        public string twlink{ get; set; }
    }
}
