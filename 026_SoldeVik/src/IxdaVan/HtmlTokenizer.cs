/*
 * Splits an HTML string into tokens that a caller pulls one at a time, choosing the Read method by
 * context: ReadText outside tags, then ReadTag, ReadEquals and ReadQuotedValue inside them. Each
 * Read method resets the shared buffer, sets TokenType and Value, and leaves the reader on the
 * first character it did not consume. Characters are consumed through ReadChar, which keeps a
 * previous, current and next character and decodes character references into single characters
 * flagged as escaped, so a decoded '<', '>' or quote never acts as markup. Comment text is kept,
 * while character data sections, declarations and processing instructions are skipped.
 */
using System;
using System.Text;
using System.IO;

namespace IxdaVan
{
    internal sealed class HtmlTokenizer
    {
        /// <summary>
        /// Source of raw characters; after the constructor's first read, ReadNextChar is the only
        /// method that reads from it.
        /// </summary>
        private StringReader subject;
        /// <summary>
        /// One-character lookahead: the raw next code unit as returned by Read, or -1 once the
        /// input is exhausted, with nextChar holding its char form.
        /// </summary>
        private int nextInt;
        private char nextChar;
        /// <summary>
        /// Code of Current, or -1 at end of input, which is what AtEND tests; after a character
        /// reference it holds the decoded value.
        /// </summary>
        private int currentInt;
        private char currentChar;
        /// <summary>
        /// Character before Current, used to recognise the endings of comments and bracketed
        /// sections.
        /// </summary>
        private char lastChar;
        /// <summary>
        /// Whether the last text output was whitespace; it persists between calls, so ReadText
        /// collapses runs into one space and drops leading whitespace after a start tag.
        /// </summary>
        private Boolean isWhiteSpace;
        /// <summary>
        /// True when Current came from a character reference; the checks for '&lt;', '&gt;' and
        /// quotes test it so decoded characters stay literal.
        /// </summary>
        private Boolean currentIsEscaped = false;
        /// <summary>
        /// Reusable buffer for the current token's text, cleared at the start of each Read method.
        /// </summary>
        private StringBuilder ParsedToken;
        private ColumnKind currentTokenType;

        /// <summary>
        /// Initialise a new HtmlTokenizer to read 'subject'.
        /// </summary>
        /// <param name="subject">HTML to read.</param>
        internal HtmlTokenizer(String subject)
        {
            // Null becomes empty so the reader always has a string; empty input reaches end of
            // stream on the first ReadChar.
            if (String.IsNullOrEmpty(subject))
                subject = String.Empty;

            this.subject = new StringReader(subject);

            // currentInt starts at 0 rather than -1 so the first ReadChar does not throw.
            this.currentInt = 0;
            this.currentChar = ' ';
            // Prime the lookahead; the ReadChar below shifts it into Current, so Current is the
            // first character, or end, once construction finishes.
            this.nextInt = this.subject.Read();
            this.nextChar = (char)this.nextInt;
            this.lastChar = ' ';
            // Starting as if after whitespace drops the leading whitespace of the first text.
            this.isWhiteSpace = true;
            this.ParsedToken = new StringBuilder(100);
            this.currentTokenType = ColumnKind.Text;

            ReadChar();
        }

        /// <summary>
        /// Read text up to the next tag, or the start of a tag.
        /// </summary>
        internal void ReadText()
        {
            this.ParsedToken.Length = 0;
            if (this.AtEND)
            {
                this.currentTokenType = ColumnKind.EndOfStream;
                return;
            }

            // A '<' followed by '/' or a name start begins a tag; for an end tag both '<' and '/'
            // are consumed, for a start tag only '<' is, leaving Current on the name for ReadTag.
            if (this.IsTagStart)
            {
                this.ReadChar();
                if (this.Current == '/')
                {
                    this.ParsedToken.Append(StringLookup.Decrypt("", 61999));
                    this.currentTokenType = ColumnKind.EndTagStart;
                    this.ReadChar();
                    // After an end tag a following whitespace run is kept as one space, while a
                    // start tag sets true below and drops it, so '<b>  x</b> y' gives text 'x' and
                    // then ' y'.
                    this.isWhiteSpace = false;
                    return;
                }
                this.currentTokenType = ColumnKind.TagStart;
                this.ParsedToken.Append(StringLookup.Decrypt("", 58482));
                this.isWhiteSpace = true;
                return;
            }

            if (this.IsCommentStart)
            {
                // With Current now on '!', Next picks the form: '[' for a character data section,
                // '-' for a comment, anything else, such as a document type, for a declaration.
                this.ReadChar();
                if (this.Next == '[')
                {
                    this.ReadCData();
                    return;
                }
                if (this.Next == '-')
                {
                    this.ReadComment();
                    return;
                }
                this.ReadDeclaration();
                return;
            }

            // Plain text runs until a tag, comment or end; a '<' that starts none of these, as in
            // 'a < b', or a '<' decoded from a reference, is kept as text.
            this.currentTokenType = ColumnKind.Text;
            while (!this.IsTagStart && !this.AtEND && !this.IsCommentStart)
            {
                // Processing instructions inside text are skipped without output, and the loop
                // re-checks from the character after them.
                if (this.Current == '<' && !this.IsEscapedChar && this.Next == '?')
                {
                    this.ReadProcessingInstruction();
                    continue;
                }
                // Spaces and control characters all count as whitespace here; a run becomes one
                // space, and a trailing run still leaves one space at the end of the token.
                if (this.Current <= ' ')
                {
                    if (!this.isWhiteSpace)
                        this.ParsedToken.Append(' ');
                    this.isWhiteSpace = true;
                }
                else
                {
                    this.ParsedToken.Append(this.Current);
                    this.isWhiteSpace = false;
                }
                this.ReadChar();
            }
        }

        /// <summary>
        /// Read the next part of a tag: its end, a name or a single character.
        /// </summary>
        internal void ReadTag()
        {
            this.ParsedToken.Length = 0;
            if (this.AtEND)
            {
                this.currentTokenType = ColumnKind.EndOfStream;
                return;
            }

            // Whitespace and any <!...> or <?...> constructs between tag parts are skipped before
            // classifying.
            this.SkipWhiteSpace();

            // A '>' produced by a character reference is not a tag end.
            if (this.Current == '>' && !this.IsEscapedChar)
            {
                this.currentTokenType = ColumnKind.TagEnd;
                this.ParsedToken.Append('>');
                this.ReadChar();
                return;
            }

            // A '/' ends an empty tag only when directly followed by '>'; otherwise it falls
            // through as a one-character token.
            if (this.Current == '/' && this.Next == '>')
            {
                this.currentTokenType = ColumnKind.EmptyTagEnd;
                this.ParsedToken.Append(StringLookup.Decrypt("", 61747));
                this.ReadChar();
                this.ReadChar();
                this.isWhiteSpace = false;
                return;
            }

            // A character that cannot start a name, such as a quote, a digit or a lone '/',
            // becomes a one-character AttributeValue token, so the caller still advances.
            if (!this.IsNameStartChar(this.Current))
            {
                this.currentTokenType = ColumnKind.AttributeValue;
                this.ParsedToken.Append(this.Current);
                this.ReadChar();
                return;
            }

            // Names start with a letter or '_' and may go on with digits, '.', '-' and ':', for
            // example 'xml:lang' or 'data-id'.
            this.currentTokenType = ColumnKind.Name;
            while (this.IsNameChar(this.Current) && !this.AtEND)
            {
                this.ParsedToken.Append(this.Current);
                this.ReadChar();
            }
        }

        /// <summary>
        /// Read the equal sign between an attribute name and its value.
        /// </summary>
        internal void ReadEquals()
        {
            // The token is an equal sign even when the input has none; the '=' is consumed only if
            // present, so a caller can call this without checking first.
            this.ParsedToken.Length = 0;
            this.ParsedToken.Append('=');
            this.currentTokenType = ColumnKind.EqualSign;
            this.SkipWhiteSpace();
            if (this.Current == '=')
                this.ReadChar();
        }

        /// <summary>
        /// Read an attribute value, quoted or not.
        /// </summary>
        internal void ReadQuotedValue()
        {
            char quote = default(char);
            this.ParsedToken.Length = 0;
            this.SkipWhiteSpace();
            this.currentTokenType = ColumnKind.AttributeValue;

            // A quoted value runs to the matching unescaped quote, keeps its whitespace and may
            // contain '>' or the other quote; an escaped quote such as &#34; stays in the value.
            if ((this.Current == '\'' || this.Current == '"') && !this.IsEscapedChar)
            {
                quote = this.Current;
                this.ReadChar();
                while (!(this.Current == quote && !this.IsEscapedChar) && !this.AtEND)
                {
                    this.ParsedToken.Append(this.Current);
                    this.ReadChar();
                }
                // The closing quote is consumed only if found; at end of input the value holds
                // everything read so far.
                if (this.Current == quote)
                    this.ReadChar();
                return;
            }

            // An unquoted value stops at whitespace, '>' or end, so in 'a=b/>' the value is 'b/'.
            while (!this.AtEND && !Char.IsWhiteSpace(this.Current) && this.Current != '>')
            {
                this.ParsedToken.Append(this.Current);
                this.ReadChar();
            }
        }

        /// <summary>
        /// The type of the parsed token.
        /// </summary>
        internal ColumnKind TokenType
        {
            get { return this.currentTokenType; }
        }

        /// <summary>
        /// The parsed token
        /// </summary>
        internal String Value
        {
            // Builds a new string from the buffer on each call.
            get { return this.ParsedToken.ToString(); }
        }

        /// <summary>
        /// Move to the next character, decoding character references.
        /// </summary>
        private void ReadChar()
        {
            // Callers must check AtEND before advancing, since advancing past the end throws.
            if (this.currentInt == -1)
                throw new InvalidOperationException("Unexpected failure to find character.");

            // Shift the window from next to current to previous, then refill the lookahead.
            this.lastChar = this.currentChar;
            this.currentChar = this.nextChar;
            this.currentInt = this.nextInt;
            this.currentIsEscaped = false;
            this.ReadNextChar();

            // Only '&' can start a reference; any other character passes through as read.
            if (this.currentChar != '&')
                return;

            // Decimal reference: up to seven digits are accumulated from the lookahead, so '&#65;'
            // yields 65, that is 'A', flagged as escaped, with Next on the character after ';'.
            if (this.nextChar == '#')
            {
                int value = 0;
                this.ReadNextChar();
                int digits = 0;
                while (digits < 7 && Char.IsDigit(this.nextChar))
                {
                    value = 10 * value + (this.nextInt - 48);
                    this.ReadNextChar();
                    digits++;
                }
                if (this.nextChar == ';')
                {
                    this.ReadNextChar();
                    this.currentInt = value;
                    this.currentChar = (char)this.currentInt;
                    this.currentIsEscaped = true;
                    return;
                }
                this.currentChar = this.nextChar;
                this.currentInt = this.nextInt;
                this.ReadNextChar();
                this.currentIsEscaped = false;
                return;
            }

            // An '&' followed by anything other than '#' or a letter stays a literal '&', as in 'a
            // & b'.
            if (!Char.IsLetter(this.nextChar))
                return;

            String name = "";
            int length = 0;
            // A name of up to ten letters or digits ended by ';' is looked up in the entity table,
            // and a match replaces the whole reference with one escaped character.
            while (length < 10 && (Char.IsLetter(this.nextChar) || Char.IsDigit(this.nextChar)))
            {
                name += this.nextChar.ToString();
                this.ReadNextChar();
                length++;
            }

            if (this.nextChar != ';')
            {
                this.currentChar = this.nextChar;
                this.currentInt = this.nextInt;
                this.ReadNextChar();
                this.currentIsEscaped = false;
                return;
            }

            this.ReadNextChar();
            if (HtmlEntityTable.HasEntity(name))
            {
                this.currentChar = HtmlEntityTable.GetEntityChar(name);
                this.currentInt = this.currentChar;
                this.currentIsEscaped = true;
                return;
            }

            this.currentChar = this.nextChar;
            this.currentInt = this.nextInt;
            this.ReadNextChar();
            this.currentIsEscaped = false;
        }

        /// <summary>
        /// Read the next raw character from subject.
        /// </summary>
        private void ReadNextChar()
        {
            // Once the reader has returned -1 it is not read again, so nextInt stays -1.
            if (this.nextInt == -1)
                return;

            this.nextInt = this.subject.Read();
            this.nextChar = (char)this.nextInt;
        }

        /// <summary>
        /// Skip whitespace and any declarations or processing instructions inside a tag.
        /// </summary>
        private void SkipWhiteSpace()
        {
            while (true)
            {
                // A '<' followed by '?' or '!' is skipped up to its '>', and one whose third
                // character is '[' is scanned as a bracketed section up to ']]>'.
                if (this.Current == '<' && (this.Next == '?' || this.Next == '!'))
                {
                    this.ReadChar();
                    if (this.Next == '[')
                    {
                        while (!this.AtEND)
                        {
                            if (this.Previous == ']' && this.Current == ']' && this.Next == '>')
                                break;
                            this.ReadChar();
                        }
                        if (this.Current == '>')
                            this.ReadChar();
                    }
                    else
                    {
                        while (!this.AtEND && this.Current != '>')
                            this.ReadChar();
                        if (this.Current == '>')
                            this.ReadChar();
                    }
                }

                // Stops on the first non-whitespace character; end of input also stops it, because
                // the char form of -1 is not whitespace.
                if (!Char.IsWhiteSpace(this.Current))
                    break;
                this.ReadChar();
            }
        }

        /// <summary>
        /// Can this character start a name?
        /// </summary>
        private Boolean IsNameStartChar(char character)
        {
            return character == '_' || Char.IsLetter(character);
        }

        /// <summary>
        /// Can this character be part of a name?
        /// </summary>
        private Boolean IsNameChar(char character)
        {
            return this.IsNameStartChar(character)
                || character == '.'
                || character == '-'
                || character == ':'
                || Char.IsDigit(character)
                || this.IsCombiningChar(character)
                || this.IsExtenderChar(character);
        }

        /// <summary>
        /// Is this character a combining character?
        /// </summary>
        private Boolean IsCombiningChar(char character)
        {
            return false;
        }

        /// <summary>
        /// Is this character an extender?
        /// </summary>
        private Boolean IsExtenderChar(char character)
        {
            return false;
        }

        /// <summary>
        /// Skip a character data section.
        /// </summary>
        private void ReadCData()
        {
            // Entered with Current on '!'; the two ReadChar calls pass '!' and '[', the scan stops
            // on the ']' just before '>' and both are consumed, so the section's content is
            // discarded and the token is empty Text.
            this.currentTokenType = ColumnKind.Text;
            this.ParsedToken.Length = 0;
            this.ReadChar();
            this.ReadChar();
            while (!(this.Current == ']' && this.Next == '>') && !this.AtEND)
                this.ReadChar();
            if (this.AtEND)
                return;
            this.ReadChar();
            this.ReadChar();
        }

        /// <summary>
        /// Parse from comment start to end.
        /// </summary>
        private void ReadComment()
        {
            // Entered with Current on '!'; three ReadChar calls pass '!' and the two dashes, so
            // collection starts at the comment's first character.
            this.currentTokenType = ColumnKind.Comment;
            this.ParsedToken.Length = 0;
            this.ReadChar();
            this.ReadChar();
            this.ReadChar();
            while (true)
            {
                // Text is copied without collapsing whitespace until a possible end, '--' or '!>'.
                while (!this.AtEND
                    && !(this.Current == '-' && this.Next == '-')
                    && !(this.Current == '!' && this.Next == '>'))
                {
                    this.ParsedToken.Append(this.Current);
                    this.ReadChar();
                }
                if (this.AtEND)
                    break;
                // After stepping, Previous and Current hold the candidate pair: '-->' and '!>' end
                // the comment, while '--' followed by anything else puts the first dash back into
                // the text and resumes, so '<!-- a--b -->' gives ' a--b '.
                this.ReadChar();
                if (this.Previous == '-' && this.Current == '-' && this.Next == '>')
                {
                    this.ReadChar();
                    break;
                }
                if (this.Previous == '!' && this.Current == '>')
                    break;
                this.ParsedToken.Append(this.Previous);
            }
            // Consume the final '>' so the next ReadText starts after the comment.
            if (this.Current == '>')
                this.ReadChar();
        }

        /// <summary>
        /// Skip a declaration up to its closing bracket.
        /// </summary>
        private void ReadDeclaration()
        {
            // Entered on '!'; skips to the first unescaped '>' and consumes it, leaving an empty
            // Text token, for example for a document type declaration.
            this.currentTokenType = ColumnKind.Text;
            this.ParsedToken.Length = 0;
            this.ReadChar();
            while (!(this.Current == '>' && !this.IsEscapedChar) && !this.AtEND)
                this.ReadChar();
            if (!this.AtEND)
                this.ReadChar();
        }

        /// <summary>
        /// Skip a processing instruction.
        /// </summary>
        private void ReadProcessingInstruction()
        {
            // Entered on '<' with '?' next; both are passed, the scan ends at '?>' or '/>', and
            // those two are consumed, while the buffer and token type are left as they are so the
            // enclosing ReadText keeps accumulating.
            this.ReadChar();
            this.ReadChar();
            while (!((this.Current == '?' || this.Current == '/') && this.Next == '>') && !this.AtEND)
                this.ReadChar();
            if (this.AtEND)
                return;
            this.ReadChar();
            this.ReadChar();
        }

        /// <summary>
        /// Current character.
        /// </summary>
        private char Current
        {
            get { return this.currentChar; }
        }

        /// <summary>
        /// Has the end of the stream been reached?
        /// </summary>
        private Boolean AtEND
        {
            // True only once ReadChar has shifted the -1 end marker into Current.
            get { return (this.currentInt == -1); }
        }

        /// <summary>
        /// Is Current the start of an opening or closing tag?
        /// </summary>
        private Boolean IsTagStart
        {
            get
            {
                // Digits or spaces after '<' do not start a tag, nor does a '<' decoded from a
                // reference.
                return this.Current == '<'
                    && (this.Next == '/' || this.IsNameStartChar(this.Next))
                    && !this.IsEscapedChar;
            }
        }

        /// <summary>
        /// Is Current the start of a comment or declaration?
        /// </summary>
        private Boolean IsCommentStart
        {
            get { return this.Current == '<' && this.Next == '!' && !this.IsEscapedChar; }
        }

        /// <summary>
        /// Current char was decoded from a character reference.
        /// </summary>
        private Boolean IsEscapedChar
        {
            get { return this.currentIsEscaped; }
        }

        /// <summary>
        /// Upcoming character.
        /// </summary>
        private char Next
        {
            get { return this.nextChar; }
        }

        /// <summary>
        /// Previous Char. 
        /// </summary>
        private char Previous
        {
            get { return this.lastChar; }
        }
    }
}
