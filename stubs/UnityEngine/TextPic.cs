// Replaces UI Extensions' TextPic (that package is not served): a Text whose <a href=NAME>label</a>
// links call onHrefClick with NAME when their label is clicked. No pictures are drawn.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    public class TextPic : Text, IPointerClickHandler
    {
        public class HrefClickEvent : UnityEvent<string> { }

        public HrefClickEvent onHrefClick = new HrefClickEvent();

        /// <summary>The visible characters are spread evenly over the rect's width.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            string visible = "";
            var links = new List<(int start, int end, string name)>();
            int last = 0;
            foreach (Match m in Regex.Matches(text, "<a href=([^>]+)>(.*?)</a>"))
            {
                visible += Strip(text.Substring(last, m.Index - last));
                string label = Strip(m.Groups[2].Value);
                links.Add((visible.Length, visible.Length + label.Length, m.Groups[1].Value.Trim('"', '\'')));
                visible += label;
                last = m.Index + m.Length;
            }
            visible += Strip(text.Substring(last));
            var r = (RectTransform)transform;
            float index = (eventData.position.x - r.position.x + r.sizeDelta.x / 2) / r.sizeDelta.x * visible.Length;
            foreach ((int start, int end, string name) in links)
            {
                if (index >= start && index < end)
                {
                    onHrefClick.Invoke(name);
                }
            }
        }

        static string Strip(string s) => Regex.Replace(s, "<[^>]*>", "");
    }
}
