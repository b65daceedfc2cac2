using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Streaming
{
    /// <summary>
    /// Texts and images the streaming views show, filled from the XML "mongon" and "image" elements.
    /// </summary>
    public class DynamicResourceTable
    {
        public enum ResourceType
        {
            Text,
            Image
        }

        private readonly string key;
        private readonly Dictionary<string, IDynamicResource> table = new Dictionary<string, IDynamicResource>();

        public DynamicResourceTable(string key)
        {
            this.key = key;
        }

        public string Key { get { return key; } }

        /// <summary>
        /// A later resource with the same key and type replaces the earlier one.
        /// </summary>
        public void AddResource(IDynamicResource resource)
        {
            table[resource.ResourceType + ":" + resource.Key] = resource;
        }

        /// <summary>
        /// Null when no text has this key.
        /// </summary>
        public TextDynamicResource GetTextResource(string key)
        {
            IDynamicResource resource;
            table.TryGetValue(ResourceType.Text + ":" + key, out resource);
            return resource as TextDynamicResource;
        }

        /// <summary>
        /// Null when no image has this key.
        /// </summary>
        public BackgroundImageDynamicResource GetImageResource(string key)
        {
            IDynamicResource resource;
            table.TryGetValue(ResourceType.Image + ":" + key, out resource);
            return resource as BackgroundImageDynamicResource;
        }
    }

    public class TextDynamicResource : IDynamicResource
    {
        private readonly string key;
        private readonly string text;

        public TextDynamicResource(string key, string text)
        {
            this.key = key;
            this.text = text;
        }

        public string Key { get { return key; } }

        public DynamicResourceTable.ResourceType ResourceType { get { return DynamicResourceTable.ResourceType.Text; } }

        public string GetText()
        {
            return text;
        }
    }

    public class BackgroundImageDynamicResource : IDynamicResource
    {
        private readonly string key;
        private readonly Bitmap image;
        private readonly ImageLayout layout;

        public BackgroundImageDynamicResource(string key, Bitmap image, ImageLayout layout)
        {
            this.key = key;
            this.image = image;
            this.layout = layout;
        }

        public string Key { get { return key; } }

        public DynamicResourceTable.ResourceType ResourceType { get { return DynamicResourceTable.ResourceType.Image; } }

        public ImageLayout Layout { get { return layout; } }

        public Bitmap GetImage()
        {
            return image;
        }
    }
}
