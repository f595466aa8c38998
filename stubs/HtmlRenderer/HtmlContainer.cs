// Plain stand-in for the HTML renderer (not the renderer itself): it keeps the HTML, lays
// out and paints its text without tags (<br> and <p> break lines, links blue and underlined),
// raises ImageLoad for each <img src> and LinkClicked for a click on an <a href>.
// Only the members ItemViewDescription calls. See the README.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using HtmlRenderer.Entities;

namespace HtmlRenderer
{
    /// <summary>
    /// Lays out, paints and hit-tests a piece of HTML as plain wrapped text.
    /// </summary>
    public class HtmlContainer
    {
        private static readonly Font s_font = new Font("Tahoma", 9f);
        private static readonly TextFormatFlags s_flags = TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix
            | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;
        private static readonly Regex s_tokens = new Regex("<[^>]*>|[^<]+");
        private static readonly Regex s_tagName = new Regex(@"^<\s*(/?\w+)");

        private string m_html = string.Empty;
        private List<Word> m_words = new List<Word>();
        private PointF m_origin;
        private string m_pressedLink;

        /// <summary>
        /// Creates an empty container; the arguments are not used by the stand-in.
        /// </summary>
        public HtmlContainer(ToolStripMenuItem a_menuItem, bool a_option)
        {
        }

        /// <summary>
        /// Raised for each &lt;img src&gt; during PerformLayout.
        /// </summary>
        public event EventHandler<HtmlImageLoadEventArgs> ImageLoad;

        /// <summary>
        /// Raised when a mouse down and the following mouse up fall on the same link.
        /// </summary>
        public event EventHandler<HtmlLinkClickedEventArgs> LinkClicked;

        /// <summary>
        /// Kept only; the stand-in loads no images.
        /// </summary>
        public bool AvoidAsyncImagesLoading { get; set; }

        /// <summary>
        /// Kept only; the stand-in loads no images.
        /// </summary>
        public bool AvoidImagesLateLoading { get; set; }

        /// <summary>
        /// Kept only; the stand-in always measures and draws with TextRenderer.
        /// </summary>
        public bool UseGdiPlusTextRendering { get; set; }

        /// <summary>
        /// Top left corner of the text, in the control's client coordinates.
        /// </summary>
        public PointF Location { get; set; }

        /// <summary>
        /// The text is wrapped to this width.
        /// </summary>
        public SizeF MaxSize { get; set; }

        /// <summary>
        /// Size of the text after the last PerformLayout.
        /// </summary>
        public SizeF ActualSize { get; private set; }

        /// <summary>
        /// Keeps the HTML for the next layout.
        /// </summary>
        public void SetHtml(string a_html)
        {
            m_html = a_html ?? string.Empty;
        }

        /// <summary>
        /// Places the words of the HTML at Location, wrapped to MaxSize.Width, and sets ActualSize.
        /// </summary>
        public void PerformLayout(Graphics a_g)
        {
            m_words.Clear();
            m_origin = Location;
            float _lineHeight = s_font.Height;
            float _spaceWidth = TextRenderer.MeasureText(a_g, "a a", s_font, Size.Empty, s_flags).Width
                - TextRenderer.MeasureText(a_g, "aa", s_font, Size.Empty, s_flags).Width;
            float _x = 0, _y = 0, _width = 0, _height = 0;
            bool _space = false;
            string _link = null;

            foreach (Match _token in s_tokens.Matches(m_html))
            {
                string _value = _token.Value;
                if (_value[0] == '<')
                {
                    string _tag = s_tagName.Match(_value).Groups[1].Value.ToLowerInvariant();
                    if (_tag == "a")
                        _link = GetAttribute(_value, "href");
                    else if (_tag == "/a")
                        _link = null;
                    else if (_tag == "img")
                    {
                        string _src = GetAttribute(_value, "src");
                        if (_src != null && ImageLoad != null)
                            ImageLoad(this, new HtmlImageLoadEventArgs(_src));
                    }
                    else if (_tag == "br" || ((_tag == "p" || _tag == "/p") && _x > 0))
                    {
                        _x = 0;
                        _y += _lineHeight;
                        _space = false;
                    }
                    continue;
                }

                string _text = Decode(_value);
                int _start = 0;
                for (int i = 0; i <= _text.Length; i++)
                {
                    if (i < _text.Length && " \t\r\n".IndexOf(_text[i]) == -1)
                        continue;
                    if (i > _start)
                    {
                        string _wordText = _text.Substring(_start, i - _start);
                        Size _size = TextRenderer.MeasureText(a_g, _wordText, s_font, Size.Empty, s_flags);
                        float _gap = _space && _x > 0 ? _spaceWidth : 0;
                        if (_gap > 0 && _x + _gap + _size.Width > MaxSize.Width)
                        {
                            _x = 0;
                            _y += _lineHeight;
                            _gap = 0;
                        }
                        var _bounds = new RectangleF(_x + _gap, _y, _size.Width, _lineHeight);
                        // the space between two words of one link belongs to the link
                        bool _joined = _gap > 0 && _link != null && m_words.Count > 0 && m_words[m_words.Count - 1].Link == _link;
                        m_words.Add(new Word(_wordText, _link, _bounds, _joined ? RectangleF.FromLTRB(_x, _y, _bounds.Right, _bounds.Bottom) : _bounds));
                        _x = _bounds.Right;
                        _width = Math.Max(_width, _x);
                        _height = _bounds.Bottom;
                        _space = false;
                    }
                    if (i < _text.Length)
                        _space = true;
                    _start = i + 1;
                }
            }
            ActualSize = new SizeF(_width, _height);
        }

        /// <summary>
        /// Draws the laid out text at a_location, clipped to a_size; link hit-testing follows a_location.
        /// </summary>
        public void PerformPaint(Graphics a_g, PointF a_location, SizeF a_size)
        {
            m_origin = a_location;
            GraphicsState _state = a_g.Save();
            a_g.IntersectClip(new RectangleF(a_location, a_size));
            foreach (Word _word in m_words)
            {
                var _point = Point.Round(new PointF(a_location.X + _word.Bounds.X, a_location.Y + _word.Bounds.Y));
                TextRenderer.DrawText(a_g, _word.Text, s_font, _point, _word.Link != null ? Color.Blue : SystemColors.ControlText, s_flags);
                // the underline is drawn by hand: libgdiplus draws no underlined fonts
                if (_word.Link != null)
                {
                    float _y = a_location.Y + _word.Hit.Bottom - 1;
                    a_g.DrawLine(Pens.Blue, a_location.X + _word.Hit.Left, _y, a_location.X + _word.Hit.Right - 1, _y);
                }
            }
            a_g.Restore(_state);
        }

        /// <summary>
        /// Remembers the link under a left button press.
        /// </summary>
        public void HandleMouseDown(Control a_parent, MouseEventArgs a_e)
        {
            m_pressedLink = a_e.Button == MouseButtons.Left ? GetLinkAt(a_e.Location) : null;
        }

        /// <summary>
        /// Raises LinkClicked when the button is released on the link it was pressed on.
        /// </summary>
        public void HandleMouseUp(Control a_parent, MouseEventArgs a_e)
        {
            string _link = m_pressedLink;
            m_pressedLink = null;
            if (_link != null && _link == GetLinkAt(a_e.Location) && LinkClicked != null)
                LinkClicked(this, new HtmlLinkClickedEventArgs(_link));
        }

        /// <summary>
        /// Does nothing: the stand-in has no hover state.
        /// </summary>
        public void HandleMouseMove(Control a_parent, MouseEventArgs a_e)
        {
        }

        /// <summary>
        /// Forgets a pressed link once the mouse leaves.
        /// </summary>
        public void HandleMouseLeave(Control a_parent)
        {
            m_pressedLink = null;
        }

        private string GetLinkAt(Point a_point)
        {
            foreach (Word _word in m_words)
            {
                if (_word.Link != null && _word.Hit.Contains(a_point.X - m_origin.X, a_point.Y - m_origin.Y))
                    return _word.Link;
            }
            return null;
        }

        private static string GetAttribute(string a_tag, string a_name)
        {
            Match _match = Regex.Match(a_tag, @"\s" + a_name + @"\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);
            if (!_match.Success)
                return null;
            return Decode(_match.Groups[1].Value + _match.Groups[2].Value + _match.Groups[3].Value);
        }

        private static string Decode(string a_text)
        {
            return a_text.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"")
                .Replace("&nbsp;", "\u00A0").Replace("&amp;", "&");
        }

        /// <summary>
        /// One laid out word: its text, its link (or null), its place and its clickable area relative to the origin.
        /// </summary>
        private class Word
        {
            public Word(string a_text, string a_link, RectangleF a_bounds, RectangleF a_hit)
            {
                Text = a_text;
                Link = a_link;
                Bounds = a_bounds;
                Hit = a_hit;
            }

            public string Text { get; private set; }
            public string Link { get; private set; }
            public RectangleF Bounds { get; private set; }
            public RectangleF Hit { get; private set; }
        }
    }
}
