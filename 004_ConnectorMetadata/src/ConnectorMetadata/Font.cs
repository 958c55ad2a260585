/*
 * Holds one set of cell formatting values (font, fill, number format, colours, border, pattern and
 * alignment) with fixed defaults, and records in ChangeMask which of them were set. Each setter
 * stores its value and ORs its own bit into the mask. Clone copies every field including the mask,
 * while IsSameAs compares the values and ignores the mask.
 */
using System;

namespace ConnectorMetadata
{
    internal class  Font
    {
        // Fields
        private int           fontId              = 0;
        private int           fillId              = 0;
        private string        numberFormat        = "0";
        private int           underline           = 0;
        private string        fontName            = "Calibri";
        private double        fontSize            = 11d;
        /// <summary>
        /// Colours and the border are kept as one string of key=value pairs separated by
        /// semicolons; the default has every value empty.
        /// </summary>
        private string        foreColor           = "auto=;indexed=;rgb=;tint=;theme=";
        private int           fontFamily          = 0;
        private string        backColor           = "auto=;indexed=;rgb=;tint=;theme=";
        private string        border              = "auto=;indexed=;rgb=;tint=;theme=";
        private string        patternType         = "none";
        private int           alignment           = 0;
        private bool          bold                = false;
        private int           charset             = 0;
        private string        scheme              = "";
        /// <summary>
        /// One bit per setter: 1 font id, 2 fill id, 4 number format, 8 underline, 16 font name, 32
        /// size, 64 family, 128 back colour, 256 border, 1024 alignment, 2048 bold, 4096 fore
        /// colour, 8192 charset, 16384 pattern, 32768 scheme. Calling SetFontName then SetBold
        /// gives 16 | 2048 = 2064, and no method here clears bits.
        /// </summary>
        public int            ChangeMask          = 0;

        /// <summary>
        /// A single shared instance created with the field defaults.
        /// </summary>
        public static Font    Default = new Font();

        public Font() { }
        /**
         *  A deep copy.
         */
        public Font Clone()
        {
            // The string fields are immutable, so sharing them between copies still leaves the
            // copies independent.
            Font newFormat = new Font();
            
            newFormat.fontId              = fontId        ;
            newFormat.fillId              = fillId        ;
            newFormat.numberFormat        = numberFormat  ;
            newFormat.underline           = underline     ;
            newFormat.fontName            = fontName      ;
            newFormat.fontSize            = fontSize      ;
            newFormat.foreColor           = foreColor     ;
            newFormat.fontFamily          = fontFamily    ;
            newFormat.backColor           = backColor     ;
            newFormat.border              = border        ;
            newFormat.patternType         = patternType   ;
            newFormat.alignment           = alignment     ;
            newFormat.bold                = bold          ;
            newFormat.ChangeMask          = ChangeMask    ;
            newFormat.charset             = charset       ;
            newFormat.scheme              = scheme        ;

            return newFormat;
        }

        public bool IsSameAs(Font argOther)
        {
            // Two fonts that differ only in ChangeMask count as the same. Font size is compared as
            // exact double equality, so 11 and 11.0000001 differ.
            bool r =  this.fontId ==  argOther.fontId
            &&  this.fillId      ==  argOther.fillId
            &&  this.numberFormat.Equals(argOther.numberFormat)
            &&  this.underline   ==  argOther.underline
            &&  this.fontFamily  ==  argOther.fontFamily
            &&  this.fontSize    ==  argOther.fontSize
            &&  this.foreColor.Equals(argOther.foreColor)
            &&  this.fontName.Equals(argOther.fontName)
            &&  this.border.Equals(argOther.border)
            &&  this.scheme.Equals(argOther.scheme)
            &&  this.backColor.Equals(argOther.backColor)
            &&  this.bold        ==  argOther.bold
            &&  this.alignment   ==  argOther.alignment
            &&  this.charset     ==  argOther.charset
            &&  this.patternType.Equals(argOther.patternType);

            return r;
        }


        public int GetFontId()
        {
            return fontId;
        }
        public void SetFontId(int rightInput)
        {
            fontId = rightInput;
            ChangeMask |= 1;
        }

        public int GetFillId()
        {
            return fillId;
        }
        public void SetFillId(int argFillId)
        {
            fillId = argFillId;
            ChangeMask |= 2;
        }

        public string GetBackColor()
        {
            return this.backColor;
        }
        public void SetBackColor(string backColor)
        {
            this.backColor = backColor;
            ChangeMask |= 128;
        }

        public int GetUnderline()
        {
            return underline;
        }
        public void SetUnderline(int argUnderline)
        {
            this.underline = argUnderline;
            ChangeMask |= 8;
        }

        public string GetFontName()
        {
            return fontName;
        }
        public void SetFontName(string argFontName)
        {
            fontName = argFontName;
            ChangeMask |= 16;
        }

        public double GetFontSize()
        {
            return fontSize;
        }
        public void SetFontSize(double fontSize)
        {
            this.fontSize  = fontSize;
            ChangeMask |= 32;
        }

        public string GetForeColor()
        {
            return this.foreColor;
        }
        public void SetForeColor(string foreColor)
        {
            this.foreColor = foreColor;
            ChangeMask |= 4096;
        }

        /**
         *  Font family.
         */
        public int GetFontFamily()
        {
            return fontFamily;
        }
        public void SetFontFamily(int argFontFamily)
        {
            fontFamily = argFontFamily;
            ChangeMask |= 64;
        }

        public bool IsBold()
        {
            return this.bold;
        }
        public void SetBold(bool argBold)
        {
            this.bold = argBold;
            ChangeMask |= 2048;
        }

        public int GetCharset()
        {
            return this.charset;
        }
        public void SetCharset(int argCharset)
        {
            this.charset = argCharset;
            ChangeMask |= 8192;
        }

        public string GetBorder()
        {
            return this.border;
        }
        public void SetBorder(string argBorder)
        {
            this.border = argBorder;
            ChangeMask |= 256;
        }

        public string GetPatternType()
        {
            return this.patternType;
        }
        public void SetPatternType(string argPatternType)
        {
            this.patternType = argPatternType;
            ChangeMask |= 16384;
        }

        public string GetNumberFormat()
        {
            return numberFormat;
        }
        public void SetNumberFormat(string argFormatOrNumFormatString)
        {
            numberFormat = argFormatOrNumFormatString;
            ChangeMask |= 4;
        }

        public int GetAlignment()
        {
            return this.alignment;
        }
        public void SetAlignment(int argAlignment)
        {
            this.alignment = argAlignment;
            ChangeMask |= 1024;
        }

        public string GetScheme()
        {
            return scheme;
        }
        public void SetScheme(string argScheme)
        {
            this.scheme = argScheme;
            ChangeMask |= 32768;
        }
    } // ends Font class
}
