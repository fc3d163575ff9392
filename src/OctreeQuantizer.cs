using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace xhtmledit
{
    /// <summary>
    /// Reduces an image to an 8-bit palette for GIF. Every pixel's colour goes into an octree
    /// that branches on one bit of red, green and blue per level, maxColorBits levels deep; while
    /// there are more leaves than maxColors, the deepest branch is merged into one leaf. Each
    /// leaf's average colour becomes a palette entry.
    /// </summary>
    public class OctreeQuantizer
    {
        private class Node
        {
            public Node[] children;
            public int count;
            public long red, green, blue;
            public int paletteIndex;
        }

        private int _maxColors;
        private int _maxColorBits;
        private Node _root;
        private int _leafCount;
        private List<Node>[] _reducible;

        public OctreeQuantizer(int maxColors, int maxColorBits)
        {
            _maxColors = maxColors;
            _maxColorBits = maxColorBits;
        }

        public Bitmap Quantize(Image source)
        {
            int width = source.Width;
            int height = source.Height;
            int[] pixels = new int[width * height];
            using (Bitmap copy = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            {
                using (Graphics graphics = Graphics.FromImage(copy))
                    graphics.DrawImage(source, new Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel);
                BitmapData data = copy.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                for (int y = 0; y < height; y++)
                    Marshal.Copy(new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), pixels, y * width, width);
                copy.UnlockBits(data);
            }

            _reducible = new List<Node>[_maxColorBits];
            for (int level = 0; level < _maxColorBits; level++)
                _reducible[level] = new List<Node>();
            _leafCount = 0;
            _root = NewNode(0);
            foreach (int argb in pixels)
            {
                AddColor(argb);
                while (_leafCount > _maxColors)
                    Reduce();
            }

            Bitmap result = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
            ColorPalette palette = result.Palette;
            int entries = 0;
            FillPalette(_root, palette.Entries, ref entries);
            for (int i = entries; i < palette.Entries.Length; i++)
                palette.Entries[i] = Color.Black;
            result.Palette = palette;

            BitmapData resultData = result.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
            byte[] row = new byte[width];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                    row[x] = (byte)Leaf(pixels[y * width + x]).paletteIndex;
                Marshal.Copy(row, 0, new IntPtr(resultData.Scan0.ToInt64() + (long)y * resultData.Stride), width);
            }
            result.UnlockBits(resultData);
            return result;
        }

        /// <summary>
        /// A node at the full depth is a leaf; any other starts out as a branch that may be merged.
        /// </summary>
        private Node NewNode(int level)
        {
            Node node = new Node();
            if (level < _maxColorBits)
            {
                node.children = new Node[8];
                _reducible[level].Add(node);
            }
            else
                _leafCount++;
            return node;
        }

        /// <summary>
        /// At level 0 the child is chosen by the top bit of red, green and blue, at level 1 by the
        /// next bit, and so on.
        /// </summary>
        private static int ChildIndex(int argb, int level)
        {
            int shift = 7 - level;
            return (((argb >> 16) >> shift) & 1) << 2 | (((argb >> 8) >> shift) & 1) << 1 | ((argb >> shift) & 1);
        }

        private void AddColor(int argb)
        {
            Node node = _root;
            for (int level = 0; node.children != null; level++)
            {
                int index = ChildIndex(argb, level);
                if (node.children[index] == null)
                    node.children[index] = NewNode(level + 1);
                node = node.children[index];
            }
            node.count++;
            node.red += (argb >> 16) & 0xFF;
            node.green += (argb >> 8) & 0xFF;
            node.blue += argb & 0xFF;
        }

        /// <summary>
        /// Merges the last branch added at the deepest level that has one. Its children are then
        /// all leaves, since any deeper branch would have been merged first.
        /// </summary>
        private void Reduce()
        {
            int level = _maxColorBits - 1;
            while (_reducible[level].Count == 0)
                level--;
            List<Node> nodes = _reducible[level];
            Node node = nodes[nodes.Count - 1];
            nodes.RemoveAt(nodes.Count - 1);
            foreach (Node child in node.children)
            {
                if (child == null)
                    continue;
                node.count += child.count;
                node.red += child.red;
                node.green += child.green;
                node.blue += child.blue;
                _leafCount--;
            }
            node.children = null;
            _leafCount++;
        }

        private void FillPalette(Node node, Color[] entries, ref int count)
        {
            if (node.children == null)
            {
                node.paletteIndex = count;
                entries[count++] = Color.FromArgb((int)(node.red / node.count), (int)(node.green / node.count), (int)(node.blue / node.count));
                return;
            }
            foreach (Node child in node.children)
                if (child != null)
                    FillPalette(child, entries, ref count);
        }

        private Node Leaf(int argb)
        {
            Node node = _root;
            for (int level = 0; node.children != null; level++)
                node = node.children[ChildIndex(argb, level)];
            return node;
        }
    }
}
