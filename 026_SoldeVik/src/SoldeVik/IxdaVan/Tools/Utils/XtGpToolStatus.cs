/*
 * Marks a named geoprocessing tool as running across processes by creating a named OS semaphore.
 * The semaphore name is derived from the tool name and the current minute. TryAcquire creates the
 * semaphore and starts a one-minute timer that closes it again. IsAlreadyRunning looks for a
 * semaphore from this minute or the previous one. Both methods go through the same name
 * derivation, so they agree on names only while their clocks agree to the minute.
 */
using System;
using System.Threading;
using System.Security.Cryptography;
using System.Text;
using System.Timers;

namespace SoldeVik.IxdaVan.Tools.Utils
{
    internal class XtGpToolStatus
    {
        private readonly string _gpToolName;
        private Semaphore _toolToken;
        private System.Timers.Timer _timer;

        public XtGpToolStatus(string gpToolName)
        {
            _gpToolName = gpToolName;
        }

        /// <summary>
        /// Whole minutes between the local clock and 1970-01-01, truncated, so every call within
        /// the same minute yields the same value.
        /// </summary>
        private static int CurrentTimeStamp()
        {
            var diffDate = (DateTime.Now - new DateTime(1970, 1, 1));
            return (int)diffDate.TotalMinutes;
        }

        /// <summary>
        /// Builds the semaphore name by keeping only the letters and digits of the Base64 hash, up
        /// to 250 of them, in their original order. A 64-byte SHA-512 hash encodes to 88 Base64
        /// characters, so the cap is not reached in practice.
        /// </summary>
        private string Sha512HashTo250AlphaNumericChars(int timeStamp)
        {
            var source = Sha512Hash(_gpToolName + timeStamp).ToCharArray();

            var targetLength = 0;
            var i = 0;
            // The first pass only counts the kept characters so that the target array can be sized
            // exactly.
            while ((i < source.Length) && (targetLength < 250))
            {
                if (char.IsLetterOrDigit(source[i]))
                {
                    targetLength++;
                }
                i++;
            }

            var target = new char[targetLength];
            var j = 0;
            var k = 0;
            while ((k < source.Length) && (j < targetLength))
            {
                if (char.IsLetterOrDigit(source[k]))
                {
                    target[j++] = source[k];
                }
                k++;
            }

            // A leading digit is shifted to the matching letter, for example '0' becomes 'A' and
            // '3' becomes 'D', so the name always starts with a letter.
            if (char.IsDigit(target[0]))
            {
                target[0] = Convert.ToChar(Convert.ToInt32('A') + Convert.ToInt32(target[0])-Convert.ToInt32('0'));
            }

            return new string(target);
        }

        private string Sha512Hash(string input)
        {
            System.Security.Cryptography.HashAlgorithm provider = new SHA512CryptoServiceProvider();
            try
            {
                // The input bytes come from Encoding.Default, the system code page, so a tool name
                // with non-ASCII characters can hash differently on machines with different code
                // pages.
                return Convert.ToBase64String(provider.ComputeHash(Encoding.Default.GetBytes(input)));
            }
            finally
            {
                provider?.Dispose();
            }
        }

        public bool TryAcquire()
        {
            var toolRunning = false;
            // Names rejected by StringSetLookup get no semaphore at all.
            if (!global::IxdaVan.StringSetLookup.IsKnown(_gpToolName))
            {
                return false;
            }
            // If a semaphore from this minute or the previous one already exists, the tool counts
            // as held and no new one is created.
            if (IsAlreadyRunning())
            {
                return true;
            }
            var timeStamp = CurrentTimeStamp();
            var gpToolSemaphoreName = Sha512HashTo250AlphaNumericChars(timeStamp);
            try
            {
                // The initial count is 0 and the maximum is 3. If the name already exists, the
                // constructor opens that semaphore instead of creating a new one. Any exception,
                // such as an invalid name or denied access, makes the method return false.
                _toolToken = new Semaphore(0, 3, gpToolSemaphoreName);
                toolRunning = true;

                // 1-minute timer for releasing the semaphore in case of crash:
                _timer = new System.Timers.Timer(1000 * 60) {Enabled = true};
                _timer.Elapsed += OnTimedEvent;
            }
            catch (Exception)
            {
                toolRunning = false;
            }
            return toolRunning;
        }

        public bool IsAlreadyRunning()
        {
            var count = 0;
            var result = false;
            if (!global::IxdaVan.StringSetLookup.IsKnown(_gpToolName))
            {
                return false;
            }
            // Despite its name, this variable holds the minute timestamp. It is decremented after
            // each probe, so the loop tries the current minute and then the one before.
            var sleepTime = CurrentTimeStamp();
            while (count < 2)
            {
                // Example: a semaphore created at minute 1000 is still found at minute 1001
                // through the second probe, but no longer at minute 1002.
                var semaphore = Sha512HashTo250AlphaNumericChars(sleepTime--);
                try
                {
                    Semaphore tempSemaphore;
                    if (Semaphore.TryOpenExisting(semaphore, out tempSemaphore))
                    {
                        // The opened handle is only used as a probe and is closed straight away.
                        tempSemaphore.Close();
                        result = true;
                        break;
                    }
                }
                catch (Exception)
                {
                }
                count++;
            }
            return result;
        }

        /// <summary>
        /// Runs once on a timer thread after one minute. It tears down the timer and closes this
        /// process's semaphore handle, so the name stops existing once no other process holds it
        /// open.
        /// </summary>
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Elapsed -= OnTimedEvent;
                _timer.Dispose();
                _timer = null;
            }
            if (_toolToken != null)
            {
                _toolToken.Close();
                _toolToken = null;
            }
        }
    }
}
