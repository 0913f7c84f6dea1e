/*
 * Opens a pre-filled message in the default mail program. Send copies the recipient and attachment
 * descriptors into unmanaged memory as contiguous arrays and calls MAPISendMail with the logon and
 * dialog flags, so the user finishes and sends the message there. A finally block frees the arrays
 * whatever the call returns. A return code other than success or user abort is reported in a
 * warning box.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CoreSharedResources.Dialogs;

namespace CorePrintEngine
{
    /// <summary>
    /// Opens a new message in the user's mail program (Simple MAPI) with subject, body,
    /// recipients and attached files filled in; the user sends it from there.
    /// </summary>
    public static class MapiMail
    {
        /// <summary>
        /// Sequential layout with Ansi strings makes the marshaled copy match the native Simple
        /// MAPI structure, so the fields must keep this order. As a class, it reaches MAPISendMail
        /// as a pointer to that copy.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int reserved;
            public string subject;
            public string noteText;
            public string messageType;
            public string dateReceived;
            public string conversationID;
            public int flags;
            public IntPtr originator;
            public int recipCount;
            public IntPtr recips;
            public int fileCount;
            public IntPtr files;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiRecipDesc
        {
            public int reserved;
            public int recipClass;
            public string name;
            public string address;
            public int eIDSize;
            public IntPtr entryID;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiFileDesc
        {
            public int reserved;
            public int flags;
            /// <summary>
            /// A position of -1 tells Simple MAPI not to place the attachment inside the body text.
            /// </summary>
            public int position = -1;
            public string path;
            public string name;
            public IntPtr type;
        }

        private const int MAPI_LOGON_UI = 0x00000001;
        private const int MAPI_DIALOG = 0x00000008;
        private const int MAPI_TO = 1;
        /// <summary>
        /// MAPISendMail returns this code when the user closes the message without sending it, so
        /// Send treats it like success.
        /// </summary>
        private const int MAPI_USER_ABORT = 1;

        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

        public static void Send(string subject, string body, List<string> recipients, List<string> attachments = null)
        {
            MapiMessage message = new MapiMessage();
            message.subject = subject;
            message.noteText = body;

            List<object> recipList = new List<object>();
            if (recipients != null)
                foreach (string recipient in recipients)
                    recipList.Add(new MapiRecipDesc { recipClass = MAPI_TO, name = recipient, address = "SMTP:" + recipient });

            List<object> fileList = new List<object>();
            if (attachments != null)
                foreach (string file in attachments)
                    fileList.Add(new MapiFileDesc { path = file, name = System.IO.Path.GetFileName(file) });

            message.recipCount = recipList.Count;
            // Each count must match its array, since MAPI reads exactly recipCount descriptors
            // from recips; an empty list gives a zero pointer and a count of 0.
            message.recips = ToUnmanaged(recipList, typeof(MapiRecipDesc));
            message.fileCount = fileList.Count;
            message.files = ToUnmanaged(fileList, typeof(MapiFileDesc));

            try
            {
                // A zero session and window handle let MAPI log on by itself and prompt if needed.
                // MAPI_DIALOG shows the compose window instead of sending silently.
                int result = MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MAPI_LOGON_UI | MAPI_DIALOG, 0);
                if (result != 0 && result != MAPI_USER_ABORT)
                    QuickMessage.Show("Tyvärr har någonting gått fel när e-postmeddelandet skulle skapas (felkod " + result + ").\nKontrollera att ett e-postprogram är installerat och valt som standard.", "Fel", QuickMessage.Type.Ok, QuickMessage.Image.Warning);
            }
            finally
            {
                // The counts passed here must be those used by ToUnmanaged, so every descriptor's
                // strings are released.
                FreeUnmanaged(message.recips, recipList.Count, typeof(MapiRecipDesc));
                FreeUnmanaged(message.files, fileList.Count, typeof(MapiFileDesc));
            }
        }

        private static IntPtr ToUnmanaged(List<object> items, Type type)
        {
            // An empty list gives a zero pointer, and FreeUnmanaged then does nothing.
            if (items.Count == 0)
                return IntPtr.Zero;

            int size = Marshal.SizeOf(type);
            // Three recipients give one block of 3 * size bytes, and recipient i is written at ptr
            // + i * size.
            IntPtr ptr = Marshal.AllocHGlobal(size * items.Count);
            for (int i = 0; i < items.Count; i++)
                Marshal.StructureToPtr(items[i], ptr + i * size, false);
            return ptr;
        }

        private static void FreeUnmanaged(IntPtr ptr, int count, Type type)
        {
            if (ptr == IntPtr.Zero)
                return;

            int size = Marshal.SizeOf(type);
            for (int i = 0; i < count; i++)
                Marshal.DestroyStructure(ptr + i * size, type);
            Marshal.FreeHGlobal(ptr);
        }
    }
}
