/*
 * Opens a help topic through Process.Start, either as a full address or joined onto the shared
 * static webPage, with the prefix or the suffix chosen by which site webPage points to.
 */
using System;
using System.Diagnostics;

namespace CoreHelpManager {
    public class HelpManager {

        public static string webPage = "";
        public static string webHelpPrefix = "artiklar/";
        public static string webHelpSuffix = ".guide";

        public static void Show(string help) {
            // An empty topic opens nothing, but a null one passes this check and throws at
            // StartsWith.
            if (help == "") {
                return;
            }

            if (help.StartsWith("http:") ||
                help.StartsWith("https:") ||
                help.StartsWith("www.")) {
                Process.Start(help);
            } else if (webPage.StartsWith("https://helpstart.vendor.example/")) {
                // For example, topic "x" becomes webPage + "artiklar/x"; on any other site it
                // becomes webPage + "x.guide".
                Process.Start(webPage + webHelpPrefix + help);
            } else {
                Process.Start(webPage + help + webHelpSuffix);
            }

        }

    }
}
