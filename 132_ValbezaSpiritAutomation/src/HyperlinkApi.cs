/*
 * Wraps one WPF Hyperlink together with the RichTextWithEmbeddedItem that contains it, and exposes
 * read-only facts about the link for automation. Relative NavigateUri values are passed through
 * the owner's ResolveUrl, so the resolved path, protocol and IsFile answers depend on what the
 * owner resolves them to. IsAbsolute and OriginalAddressString look only at the raw URI. Start and
 * end offsets come from converting the link's element TextPointers into the owner's
 * insertion-point offsets.
 */
using System;
using System.Windows.Documents;
using Valbeza.Controls.Text;
using static Valbeza.Controls.Text.RichTextWithEmbeddedItem;
using Valbeza.IO;
using Spirit;
using Valbeza.Wpf;

namespace Valbeza.SpiritAutomation
{
    public class HyperlinkApi : IPrimeApi
    {
        /// <summary>
        /// The wrapped link, set once in the constructor.
        /// </summary>
        private Hyperlink _link;
        /// <summary>
        /// Owning text control, used both to resolve relative addresses and to turn text pointers
        /// into offsets.
        /// </summary>
        private RichTextWithEmbeddedItem _owner;

        /// <summary>
        /// Internal, so wrappers are created inside this assembly, for example by TextBaseApi when
        /// it lists hyperlinks.
        /// </summary>
        internal HyperlinkApi(Hyperlink link, RichTextWithEmbeddedItem owner)
        {
            _link = link;
            _owner = owner;
        }

        public String ResolvedUrlOrPath
        {
            get
            {
                Uri resolvedUri = _owner.ResolveUrl(_link.NavigateUri);
                if (resolvedUri != null)
                {
                    return resolvedUri.IsFile ? resolvedUri.LocalPath : resolvedUri.AbsoluteUri;
                }
                return null;
            }
        }

        [SerializableMember]
        public String OriginalAddressString
        {
            get { return UrlUtils.GetStringAddressFromUri(_link.NavigateUri); } 
        }

        public String HyperlinkProtocol
        {
            // Absolute URIs give their own scheme without resolving; relative ones take the scheme
            // of the resolved URI, or null when resolution returns null.
            get { return _link.NavigateUri.IsAbsoluteUri ? _link.NavigateUri.Scheme : _owner.ResolveUrl(_link.NavigateUri)?.Scheme; }
        }


        public Boolean IsFile
        {
            get
            {
                // An absolute URI is checked directly; a relative one counts as a file only if it
                // resolves to a file URI.
                if (_link.NavigateUri.IsAbsoluteUri)
                {
                    return _link.NavigateUri.IsFile;
                }
                Uri resolvedUri = _owner.ResolveUrl(_link.NavigateUri);
                return resolvedUri != null ? resolvedUri.IsFile : false;
            }
        }

        public Boolean IsAbsolute
        {
            get { return _link.NavigateUri.IsAbsoluteUri; }
        }

        [SerializableMember]
        public Boolean HasSimpleTextContent
        {
            get { return _link.HasSimpleTextContent(_owner); }
        }

        public Boolean IsVisited
        {
            get { return HyperlinkProperties.GetLinkVisited(_link); }
        }

        [SerializableMember]
        public String HyperlinkText
        {
            get { return _link.GetText(); }
        }

        [SerializableMember]
        public int HyperlinkOffset
        {
            get
            {
                TextPointer p = _link.ElementStart;
                // The lookup takes the pointer by ref, and a property can't be passed by ref, so a
                // local copy is used.
                return _owner.GetInsertionPointAtPointer(ref p);
            }
        }

        [SerializableMember]
        public int HyperlinkEndOffset
        {
            get
            {
                TextPointer p = _link.ElementEnd;
                return _owner.GetInsertionPointAtPointer(ref p);
            }
        }

        /// <summary>
        /// Hands the underlying Hyperlink to IPrimeApi consumers.
        /// </summary>
        public Object WrappedObject
        {
            get { return _link; }
        }
    }
}
