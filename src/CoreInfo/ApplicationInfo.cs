/*
 * Holds process-wide static values: the shared CoreInfo instance, a program name and ORGNR.
 * BasInfo's PersonNo setter writes ORGNR, and the empty constructor adds no state.
 */
namespace CoreInfo
{
    public class ApplicationInfo
    {
        static CoreInfo formInfo;
        static string program_name;
        static string orgnr;

        public ApplicationInfo()
        {
        }

        public static CoreInfo FormInfo
        {
            get { return formInfo; }
            set { formInfo = value; }
        }

        public static string PROGRAM_NAME
        {
            get { return program_name; }
            set { program_name = value; }
        }

        public static string ORGNR
        {
            get { return orgnr; }
            set { orgnr = value; }
        }
    }
}
