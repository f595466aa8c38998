// Plain stand-in for the HTML renderer (not the renderer itself): the event args that
// ItemViewDescription handles. See HtmlContainer.cs and the README.
using System;

namespace HtmlRenderer.Entities
{
    /// <summary>
    /// Raised when a mouse down and up fall on the text of an &lt;a href&gt;.
    /// </summary>
    public class HtmlLinkClickedEventArgs : EventArgs
    {
        public HtmlLinkClickedEventArgs(string a_link)
        {
            Link = a_link;
        }

        /// <summary>
        /// The href of the clicked link.
        /// </summary>
        public string Link { get; private set; }

        /// <summary>
        /// Set by a handler that has dealt with the link.
        /// </summary>
        public bool Handled { get; set; }
    }

    /// <summary>
    /// Raised for each &lt;img src&gt; while the HTML is laid out.
    /// </summary>
    public class HtmlImageLoadEventArgs : EventArgs
    {
        public HtmlImageLoadEventArgs(string a_src)
        {
            Src = a_src;
        }

        /// <summary>
        /// The src of the image.
        /// </summary>
        public string Src { get; private set; }
    }
}
