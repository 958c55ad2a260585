using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using System.Text;

namespace ConnectorMetadata
{
    /// <summary>
    /// Writes text runs as RTF: a font table, a colour table and the runs with their formatting.
    /// </summary>
    internal sealed class RichTextWriter
    {
        private readonly int options;
        private readonly List<string> fonts = new List<string>();
        private readonly List<int> charsets = new List<int>();
        private readonly List<int> colors = new List<int>();
        private readonly StringBuilder body = new StringBuilder();

        public RichTextWriter(int options)
        {
            this.options = options;
        }

        /// <summary>The index of a font in the font table, adding it once.</summary>
        public int AddFont(string fontName, int charset)
        {
            // Fonts match by name only; a later charset for a known name is ignored.
            int index = fonts.IndexOf(fontName);
            if (index >= 0) return index;
            fonts.Add(fontName);
            charsets.Add(charset);
            return fonts.Count - 1;
        }

        /// <summary>The index of a colour in the colour table (from 1), adding it once.</summary>
        public int AddColor(int red, int green, int blue)
        {
            // Packed as 0xRRGGBB, so each part must be 0 to 255 or they overlap; e.g. (255, 128,
            // 0) gives 0xFF8000.
            int rgb = (red << 16) | (green << 8) | blue;
            int index = colors.IndexOf(rgb);
            if (index < 0)
            {
                colors.Add(rgb);
                index = colors.Count - 1;
            }
            // Entry 0 of the RTF colour table is the default colour (the leading ';'), so indexes
            // start at 1.
            return index + 1;
        }

        /// <summary>Adds one run; -1 or 0 leaves a setting at its default.</summary>
        public void AddRun(string text, int fontIndex, int colorIndex, int charset, int size, bool bold, bool italic, bool strike, bool outline, bool shadow, string underline, string vertAlign)
        {
            body.Append('{');
            if (fontIndex >= 0) body.Append("\\f").Append(fontIndex);
            if (colorIndex > 0) body.Append("\\cf").Append(colorIndex);
            // RTF sizes are half-points, so size 11 writes \fs22.
            if (size > 0) body.Append("\\fs").Append(size * 2);
            if (bold) body.Append("\\b");
            if (italic) body.Append("\\i");
            if (strike) body.Append("\\strike");
            if (outline) body.Append("\\outl");
            if (shadow) body.Append("\\shad");
            // Any underline other than none or double gets a single underline.
            if (!string.IsNullOrEmpty(underline) && underline != "none") body.Append(underline == "double" ? "\\uldb" : "\\ul");
            if (vertAlign == "superscript") body.Append("\\super");
            else if (vertAlign == "subscript") body.Append("\\sub");
            // The space ends the last control word so the text is not read into it.
            body.Append(' ');
            foreach (char c in text ?? "")
            {
                // Backslash and braces are RTF syntax and must be escaped.
                if (c == '\\' || c == '{' || c == '}') body.Append('\\').Append(c);
                else if (c == '\n') body.Append("\\line ");
                else if (c > 127) body.Append("\\u").Append((int)(short)c).Append('?');
                else body.Append(c);
            }
            body.Append('}');
        }

        /// <summary>The RTF document.</summary>
        public string ToRtf()
        {
            StringBuilder rtf = new StringBuilder("{\\rtf1\\ansi");
            rtf.Append("{\\fonttbl");
            // Font i is written as \fi, matching the index AddFont returned and AddRun wrote.
            for (int i = 0; i < fonts.Count; i++) rtf.Append("{\\f").Append(i).Append("\\fcharset").Append(charsets[i]).Append(' ').Append(fonts[i]).Append(";}");
            rtf.Append('}');
            // The colour table is written only when a colour was added.
            if (colors.Count > 0)
            {
                rtf.Append("{\\colortbl;");
                foreach (int rgb in colors) rtf.Append("\\red").Append(rgb >> 16 & 0xff).Append("\\green").Append(rgb >> 8 & 0xff).Append("\\blue").Append(rgb & 0xff).Append(';');
                rtf.Append('}');
            }
            rtf.Append(body).Append('}');
            return rtf.ToString();
        }
    }
}
