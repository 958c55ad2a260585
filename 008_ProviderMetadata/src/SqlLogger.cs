/*
 * Writes category-tagged text lines and hex dumps of byte data to a FileLogger, filtered by a
 * numeric level. An entry passes when the logger's level is at least the entry's level and
 * logTarget holds text. The public Log overloads lead to WriteEntry, which formats one line and
 * passes it to WriteLine. The FileLogger is created when the first line is written, under a lock
 * shared by all SqlLogger instances, using the target, level and path current at that moment.
 */
using System;
using EvdeFen.Sql;

namespace ProviderMetadata
{
    internal sealed class SqlLogger : ILogger
    {
        public SqlLogger()
        {
            this.Reset();
        }

        /// <summary>
        /// The constructor calls this, so a new logger reports IsEnabled false until a positive
        /// level is set.
        /// </summary>
        public void Reset()
        {
            this.logLevel = 0;
            this.logTarget.Y();
        }

        /// <summary>
        /// SqlStatement2.Initialize keeps a logger only if this returns true at that moment.
        /// </summary>
        public bool IsEnabled()
        {
            return this.logLevel > 0 && this.logTarget.I() > 0;
        }

        public void SetLevel(int value)
        {
            this.logLevel = value;
        }

        /// <summary>
        /// The path matters only before the first line is written, because WriteLine passes it to
        /// FileLogger.J once, when it creates the writer.
        /// </summary>
        public void SetPath(string value)
        {
            this.path = value;
        }

        public int AppendLength(string value)
        {
            return this.logTarget.c(value);
        }

        /// <summary>
        /// Does nothing until a written line has created the writer.
        /// </summary>
        public void Flush()
        {
            if (this.writer != null)
            {
                FileLogger.t(this.writer.y());
            }
        }

        /// <summary>
        /// end is exclusive. The dump starts on a new line, prints each byte as two uppercase hex
        /// digits and a space, and breaks the line after every 16th byte. Example: bytes 0x0A, 0xFF
        /// give a line break, then 0A FF .
        /// </summary>
        private void LogBytes(int level, string category, byte[] data, int start, int end)
        {
            if (this.logLevel >= level && this.logTarget.I() > 0)
            {
                SqlTextBuilder builder = new SqlTextBuilder();
                builder.sK("\r\n");
                int num = 1;
                for (int i = start; i < end; i++)
                {
                    byte b = data[i];
                    builder.sK(SqlLogger.HexDigits[(int)(b >> 4 & 15)]);
                    builder.sK(SqlLogger.HexDigits[(int)(b & 15)]);
                    builder.sK(" ");
                    if (num % 16 == 0)
                    {
                        builder.sK("\r\n");
                    }
                    num++;
                }
                this.Log(level, category, builder.ToString());
            }
        }

        public void Log(int level, string category, string message)
        {
            if (this.logLevel >= level && this.logTarget.I() > 0)
            {
                this.WriteEntry(level, category, message, "");
            }
        }

        /// <summary>
        /// This overload has no level check of its own; WriteEntry applies it. The context goes
        /// into the suffix slot, after text and detail joined by a space.
        /// </summary>
        public void Log(int level, string category, string context, string text, string detail)
        {
            this.WriteEntry(level, category, text + " " + detail, context);
        }

        /// <summary>
        /// Null or empty arrays produce no entry.
        /// </summary>
        public void Log(int level, string category, byte[] data)
        {
            if (data != null)
            {
                if (data.Length != 0)
                {
                    this.Log(level, category, data, 0, data.Length);
                }
            }
        }

        public void Log(int level, string category, byte[] data, string text, string detail)
        {
            this.Log(level, category, data);
        }

        public void Log(int level, string category, byte[] data, int start, int end)
        {
            this.LogBytes(level, category, data, start, end);
        }

        public void Log(int level, string category, byte[] data, int start, int end, string text, string detail)
        {
            this.LogBytes(level, category, data, start, end);
        }

        public void Log(int level, string category, string format, string[] values)
        {
            string message = StringUtil.Format(format, values);
            this.Log(level, category, message);
        }

        public void Log(int level, string category, string format, string[] values, string text, string detail)
        {
        }

        /// <summary>
        /// Only the level is checked here; WriteEntry still drops the entry when logTarget is
        /// empty. The message joins the exception message, the type's full name and the text of
        /// StringUtil.Je with CRLF.
        /// </summary>
        public void LogException(int level, string category, System.Exception exception)
        {
            if (level > this.logLevel)
            {
                return;
            }
            string fullName = exception.GetType().FullName;
            this.Log(level, category, ExceptionFormatter.GetMessage(exception) + "\r\n" + fullName + "\r\n" + StringUtil.Je(exception));
        }

        public void LogWithNumber(int level, string category, string message, int number)
        {
            if (this.logLevel >= level && this.logTarget.I() > 0)
            {
                ParameterBuilder builder = new ParameterBuilder();
                builder.O(number);
                this.WriteEntry(level, category, message, builder.m());
            }
        }

        /// <summary>
        /// The line is category, a space, the message, then the suffix with no separator. Example:
        /// category SQL, message select 1 and an empty suffix give SQL select 1.
        /// </summary>
        private void WriteEntry(int level, string category, string message, string suffix)
        {
            if (this.logLevel >= level && this.logTarget.I() > 0)
            {
                ParameterBuilder builder = new ParameterBuilder();
                builder.F(category);
                builder.F(" ");
                builder.F(message);
                builder.F(suffix);
                this.WriteLine(level, builder.m());
            }
        }

        /// <summary>
        /// The lock is static, so writer creation and writes are serialized across all instances.
        /// If FileLogger.J yields null, this line is dropped and creation is tried again on the
        /// next line.
        /// </summary>
        private void WriteLine(int level, string line)
        {
            lock (SqlLogger.SyncRoot)
            {
                if (this.writer == null)
                {
                    this.writer = FileLogger.J(this.logTarget.m(), this.logLevel, this.path);
                }
                if (this.writer != null)
                {
                    this.writer.c(level, line);
                }
            }
        }

        private int logLevel;

        private string path;

        internal FileLogger writer;

        private ParameterBuilder logTarget = new ParameterBuilder();

        private static char[] HexDigits = new char[]
        {
            '0',
            '1',
            '2',
            '3',
            '4',
            '5',
            '6',
            '7',
            '8',
            '9',
            'A',
            'B',
            'C',
            'D',
            'E',
            'F'
        };

        private static object SyncRoot = new object();
    }
}
