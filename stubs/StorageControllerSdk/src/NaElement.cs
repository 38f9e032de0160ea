// Stand-in for the storage-controller vendor's management SDK (not served): the API element
// tree that requests and replies are built from. Only the members 012 calls.
using System.Collections.Generic;

namespace NetApp.Manage
{
    /// <summary>
    /// A named element with text content, attributes and child elements.
    /// </summary>
    public class NaElement
    {
        private readonly List<NaElement> myChildren = new List<NaElement>();
        private readonly Dictionary<string, string> myAttributes = new Dictionary<string, string>();
        private string myContent;

        public NaElement(string name)
        {
            Name = name;
        }

        public NaElement(string name, string content) : this(name)
        {
            myContent = content;
        }

        public string Name { get; private set; }

        public void AddChildElement(NaElement child)
        {
            myChildren.Add(child);
        }

        public void AddNewChild(string name, string content)
        {
            myChildren.Add(new NaElement(name, content));
        }

        /// <summary>
        /// The first child with that name, or null.
        /// </summary>
        public NaElement GetChildByName(string name)
        {
            foreach (NaElement child in myChildren)
            {
                if (child.Name == name)
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// The content of the first child with that name, or null when there is none.
        /// </summary>
        public string GetChildContent(string name)
        {
            NaElement child = GetChildByName(name);
            return child == null ? null : child.GetContent();
        }

        public string GetContent()
        {
            return myContent;
        }

        public List<NaElement> GetChildren()
        {
            return new List<NaElement>(myChildren);
        }

        public string GetAttr(string name)
        {
            string value;
            return myAttributes.TryGetValue(name, out value) ? value : null;
        }

        public void AddAttr(string name, string value)
        {
            myAttributes[name] = value;
        }
    }
}
