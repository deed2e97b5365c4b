using System;
using System.Collections.Generic;
using System.Net;
using System.Collections;

namespace Common.Utilities
{
    public class UriUtils
    {
        /// <summary>
        /// The array is created on first use and then reused. Callers share the same instance.
        /// </summary>
        private static char[] chars = null;

        private static Hashtable m_EscapeList;

        /// <summary>
        /// Class constructor.
        /// </summary>
        static UriUtils()
        {

            m_EscapeList = new Hashtable();

            // Keys are uppercase hex only, so a lowercase escape such as "%3b" is never replaced.
            m_EscapeList.Add("%20", " ");
            m_EscapeList.Add("%3B", ";");
            m_EscapeList.Add("%26", "&");
            m_EscapeList.Add("%3C", "<");
            m_EscapeList.Add("%3E", ">");
            m_EscapeList.Add("%22", "\"");
            m_EscapeList.Add("%23", "#");
            m_EscapeList.Add("%24", "$");
            m_EscapeList.Add("%25", "%");
            m_EscapeList.Add("%27", "'");
            m_EscapeList.Add("%2B", "+");
            m_EscapeList.Add("%2C", ",");
            m_EscapeList.Add("%2F", "/");
            m_EscapeList.Add("%3A", ":");
            m_EscapeList.Add("%3D", "=");
            m_EscapeList.Add("%3F", "?");
            m_EscapeList.Add("%40", "@");
            m_EscapeList.Add("%5B", "[");
            m_EscapeList.Add("%5C", "\\");
            m_EscapeList.Add("%5D", "]");
            m_EscapeList.Add("%5E", "^");
            m_EscapeList.Add("%60", "`");
            m_EscapeList.Add("%7B", "{");
            m_EscapeList.Add("%7C", "|");
            m_EscapeList.Add("%7D", "}");
            m_EscapeList.Add("%7E", "~");
        }

        /// <summary>
        /// This function gets a set of invalid url chars.
        /// </summary>
        /// <returns></returns>
        public static char[] GetInvalidUrlChars()
        {
            if (chars == null)
            {
                chars = new char[] { '<', '>', '\'', '"', '%' };
            }

            return chars;
        }
        /// <summary>
        /// This function replaces unwanted character sequences with their equivalents.
        /// </summary>
        /// <param name="pUri"></param>
        /// <returns></returns>
        public static string ReplaceEscapedChars(string pUri)
        {
            // Hashtable order is not defined, so "%25" may be decoded before or after the other
            // entries. For example, "%2520" can end up as " " or as "%20".
            IDictionaryEnumerator en = m_EscapeList.GetEnumerator();

            while (en.MoveNext())
            {
                pUri = pUri.Replace(en.Key.ToString(), en.Value.ToString());
            }

            return pUri;
        }

        /// <summary>
        /// This function gets a base URL of the given document.
        /// </summary>
        /// <param name="pCurrentBase"></param>
        /// <param name="pHtml"></param>
        /// <returns></returns>
        public static string GetBase(string pCurrentBase, string pHtml)
        {
            // The whole page is lowercased, so any base taken from it is returned in lowercase.
            string html = pHtml.ToLower();
            
            string result = pCurrentBase;

            int headerIndex = html.IndexOf("<base");

            if (headerIndex != -1)
            {
                // The closing '>' is the first one after "<base". The href must lie before it,
                // meaning inside the base tag. With no '>', tagEndIndex is -1 and the check fails.
                int tagEndIndex = html.IndexOf(">", headerIndex);

                headerIndex = html.IndexOf("href=", headerIndex);

                if (headerIndex != -1 && headerIndex < tagEndIndex)
                {
                    // We'll see if the url is not exactly same for both...
                    result = Trim(html.Substring(headerIndex, tagEndIndex - headerIndex));
                    
                    // Only http addresses are compared with the current base. Any other result is
                    // returned as trimmed.
                    if (result.StartsWith("http://"))
                    {
                        Uri newUrl = new Uri(result);

                        Uri currentUrl = new Uri(pCurrentBase);

                        if (newUrl.DnsSafeHost == currentUrl.DnsSafeHost &&
                            UriUtils.GetPath(newUrl.AbsolutePath) == UriUtils.GetPath(currentUrl.AbsolutePath))
                        {
                            // OK, in this case the current base is most accurate for next base.
                            result = pCurrentBase;
                        }

                    }
                    else if (result.Trim() == "/")
                    {
                        // OK, this is happening, we need to create a valid url.
                        Uri currUrl = new Uri(pCurrentBase);

                        result = "http://" + currUrl.DnsSafeHost;

                        Console.WriteLine("");
                    }
                    
                }
            }

            return result;
        }

        /// <summary>
        /// This function gets a path from the given url.
        /// </summary>
        /// <param name="pPath"></param>
        /// <returns></returns>
        public static string GetPath(string pPath)
        {
            string result = pPath;

            // A dot after the last slash marks a file name, which is dropped. For example,
            // "/dir/page.htm" becomes "/dir/", and "/dir" becomes "/dir/". An empty string throws
            // below.
            if (pPath.LastIndexOf('.') > pPath.LastIndexOf('/'))
            {
                result = pPath.Substring(0, pPath.LastIndexOf('/') + 1);
            }

            if (result[result.Length - 1] != '/')
            {
                result += '/';
            }

            return result;
        }

        /// <summary>
        /// This function trims the given string into pure src text.
        /// </summary>
        /// <param name="pSrc"></param>
        /// <returns></returns>
        public static string TrimSrc(string pSrc)
        {
            string html = pSrc;

            int index = html.IndexOfAny(UriUtils.GetInvalidUrlChars());

            // Leading invalid characters are removed one at a time until the text starts with a
            // valid one.
            while (index == 0)
            {
                html = html.Substring(1);
                index = html.IndexOfAny(UriUtils.GetInvalidUrlChars());
            }

            if (html.IndexOf(">") != -1)
            {
                html = html.Substring(html.IndexOf(">") + 1).Trim();
            }

            index = html.LastIndexOfAny(UriUtils.GetInvalidUrlChars());

            // This repeats until no invalid character remains, so the result ends just before the
            // first invalid character left in the text.
            while (index != -1)
            {
                html = html.Substring(0, index);
                index = html.LastIndexOfAny(UriUtils.GetInvalidUrlChars());
            }

            // return trimmed or not...
            return html;
        }

        private static string TrimIllegalCharsHead(string pHref)
        {
            string result = pHref;

            // Everything up to and including the first '=' is dropped, so "href=\"a.htm" becomes
            // "\"a.htm".
            int i = result.IndexOf('=');
            
            // This shouldn't happen...
            if (i != -1 && result.Length >= i + 1)
            {
                result = result.Substring(i + 1);
            }

            int index = result.Trim().IndexOfAny(UriUtils.GetInvalidUrlChars());

            while (index == 0)
            {
                if (result[index] == '/')
                {
                    break;
                }
                else
                {
                    result = result.Remove(0, 1);
                    index = result.Trim().IndexOfAny(UriUtils.GetInvalidUrlChars());
                }
            }

            // return trimmed or not...
            return result;
        }
        /// <summary>
        /// This function trims the given string into pure href text.
        /// </summary>
        /// <param name="pHref"></param>
        /// <returns></returns>
        public static string Trim(string pHref)
        {
            // The tail is trimmed again after unescaping, so quotes or brackets revealed by
            // decoding are cut off too.
            string tempResult = TrimHrefHead(pHref);

            tempResult = TrimHrefTail(tempResult);

            tempResult = Uri.UnescapeDataString(tempResult);

            return TrimHrefTail(tempResult);
        }

        /// <summary>
        /// This function trims the table data given as a method parameter, it is discarding head chars above '='.
        /// </summary>
        /// <param name="pHref"></param>
        /// <returns></returns>
        public static string TrimHrefHead(string pHref)
        {
            string result = String.Empty;

            int index = pHref.IndexOf("http");

            if (index != -1)
            {
                result = pHref.Substring(index);
            }
            else
            {
                result = TrimIllegalCharsHead(pHref);
            }

            return result;
        }
        /// <summary>
        /// This function trims the table data given as a method parameter, it is discarding unwanted chars around last char '='.
        /// </summary>
        /// <param name="pHref"></param>
        /// <returns></returns>
        public static string TrimHrefTail(string pHref)
        {
            // Escapes are decoded first, so "%22" is treated as a quote when cutting.
            string href = ReplaceEscapedChars(pHref);

            int invalidCharIndex = href.IndexOfAny(UriUtils.GetInvalidUrlChars());

            if (invalidCharIndex != -1 && 
                href[invalidCharIndex] != '/' &&
                href[invalidCharIndex] != '?' &&
                href[invalidCharIndex] != ':')
            {
                // A single quote cuts the text only when the part before it, once trimmed, starts
                // with an invalid character. This keeps apostrophes inside names.
                if (href[invalidCharIndex] == '\'')
                {
                    string element = href.Substring(0, invalidCharIndex).Trim();

                    if (element.IndexOfAny(UriUtils.GetInvalidUrlChars()) == 0)
                    {
                        href = href.Substring(0, invalidCharIndex);
                    }
                }
                else
                {
                    href = href.Substring(0, invalidCharIndex);
                }
                
            }

            int queryIndex = href.IndexOf('?');
            int ampersandIndex = href.IndexOf('&');

            // An '&' without any '?' ends the address. For example, "a.htm&x=1" becomes "a.htm".
            if (queryIndex == -1 && ampersandIndex != -1)
            {
                href = href.Substring(0, ampersandIndex);
            }

            return href;
        }

        /// <summary>
        /// This function determines wether the given URI is valid or not.
        /// </summary>
        /// <param name="pUri"></param>
        public static bool IsUrlValid(string pUri, string pProxyUsername, string pProxyPassword)
        {
            bool result = false;

            try
            {
                Uri uri = null;

                // Only absolute addresses are requested. Anything else returns false without
                // network access.
                if (Uri.TryCreate(pUri, UriKind.Absolute, out uri))
                {
                
                    // Create an HttpWebRequest object.
                    HttpWebRequest request = WebRequest.Create(uri) as HttpWebRequest;
                    // A HEAD request fetches only the headers, not the body.
                    request.Method = "HEAD";
                    request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.0)";
                    request.Accept = "image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/x-shockwave-flash, */*";
                    request.AllowAutoRedirect = true;

                    // The credentials are set on the process-wide default proxy, so they also
                    // apply to other requests that use it.
                    IWebProxy proxy = WebRequest.DefaultWebProxy;
                    // Update prox credentials...
                    proxy.Credentials = System.Net.CredentialCache.DefaultNetworkCredentials;

                    // A null user name throws here, and the catch turns that into false.
                    if (pProxyUsername.Length > 0)
                    {
                        proxy.Credentials = new System.Net.NetworkCredential(pProxyUsername, pProxyPassword);
                    }

                    // Assign proxy to the proper request...
                    request.Proxy = proxy;

                    // Get response object.
                    HttpWebResponse response = request.GetResponse() as HttpWebResponse;

                    // Check wether Response object is not null.
                    if (response != null)
                    {
                        // Check wether the request status is success or redirection.
                        HttpStatusCode statusCode = response.StatusCode;

                        // Redirects are followed, so this is the final status. Only 200 counts.
                        // Error statuses throw, and the catch returns false.
                        result = (statusCode == HttpStatusCode.OK);

                        response.Close();
                    }
                }
            }
            catch (Exception)
            {

            
            }


            return result;

        }

        /// <summary>
        /// This function gets a domain set from the given url.
        /// </summary>
        /// <param name="pUrl"></param>
        /// <returns></returns>
        public static string GetDomain(string pUrl)
        {
            string result = string.Empty;

            int index = pUrl.LastIndexOf('.');

            if (index != -1)
            {
                index = pUrl.Substring(0, index).LastIndexOf('.');

                if (index != -1)
                {
                    result = pUrl.Substring(index + 1);
                }
                else
                {
                    result = pUrl;
                }
            }

            return result; 
        }
    }
}
