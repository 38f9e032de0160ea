using System.Windows.Forms;

namespace Valnenix.Controls.Licensing
{
    public static class LinkCollectionExtensions
    {
        /// <summary>
        /// Gives the label's link the data it opens: the link over the whole text when the label
        /// has one, else a new link.
        /// </summary>
        public static LinkLabel.Link Add(this LinkLabel.LinkCollection links, string linkData)
        {
            if (links.Count > 0)
            {
                links[0].LinkData = linkData;
                return links[0];
            }
            var link = new LinkLabel.Link { LinkData = linkData };
            links.Add(link);
            return link;
        }
    }
}
