/*
 * Runs consistency checks over the tax return's forms, which are read through
 * WinSkattMain.Instance.AnyForm, and turns each finding into a FormMessage added to a list that
 * the caller passes in by ref. Most checks walk the copies of a form with GetFirstMultNoInForm and
 * GetNextMultNoInForm until the multiple number comes back as 0. They then test field values, X
 * fields and show-zero flags, and report a "Varning" or "Fel" entry. Each entry points at the form
 * copy and field to focus, or at null and 0 when the finding applies to the whole return. The
 * checks share no state: they only append to the list and never remove or reorder entries. The
 * Instance property lazily creates the manager as a singleton.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Xml.XPath;
using System.Reflection;
using System.Resources;

using CoreUtilities;
using CoreMainForm;
using static CommonWinSkattFunctions.WinSkattForm;
using System.Windows.Documents;
using CoreFormModel;
using CoreCommonTypes;
using CoreFileSerializer;
using WinSkattMainClass;
using CoreWarningManager;
using CoreTableModel;
using CoreMain;
using System.Data;
using CoreEventManager;
using ActiproSoftware.Windows.Controls.Navigation;
using CoreCloudManager;
using CoreImportExport;
using ObdeLin;

namespace WinSkattWarningManager
{
	public partial class WinSkattWarningManager : WarningManager
	{
		/// <summary>
		/// One finding from a check. The form and controlToSetFocusOn fields say where the user
		/// should be taken. They are null and 0 when the finding is not tied to one form copy, as
		/// in the under-1000 check and the N6 count check.
		/// </summary>
		public class FormMessage
		{
			/// <summary>
			/// Set only to "Varning" or "Fel" by the checks here.
			/// </summary>
			public string type;
			public string message;
			public string description;
			public Form form;
			/// <summary>
			/// Field number on the given form that should receive focus. The field numbers used
			/// here begin with the number of the form they are read on. For example, 205000005 is
			/// used with form 205.
			/// </summary>
			public long controlToSetFocusOn;

			public FormMessage( string _type, string _message, string _description, Form _form, long _controlToSetFocusOn )
			{
				type = _type;
				message = _message;
				description = _description;
				form = _form;
				controlToSetFocusOn = _controlToSetFocusOn;
			}
		}

		class MessageReturnObject
		{
			public double lastYear = 0;
			public double thisYear = 0;

			private MessageReturnObject()
			{
			}
		}

		/// <summary>
		/// Holds a form number, two field numbers and a template string. The private parameterless
		/// constructor means callers can only create an instance by supplying all four values.
		/// </summary>
		class SetupMessageObject
		{
			public long formNo = 0;
			public long fieldNo1 = 0;
			public long fieldNo2 = 0;
			public string localTemplate = "";

			private SetupMessageObject()
			{
			}

			public SetupMessageObject(long _formNo, long _fieldNo1, long _fieldNo2, string _localTemplate )
			{
				formNo = _formNo;
				fieldNo1 = _fieldNo1;
				fieldNo2 = _fieldNo2;
				localTemplate = _localTemplate;
			}
		}

		/// <summary>
		/// Backing field for AvsnittsMallAr; it starts as null until a value is assigned.
		/// </summary>
		DataTable avsnittsMallAr = null;
		private DataTable AvsnittsMallAr
		{
			get { return avsnittsMallAr; }
			set { avsnittsMallAr = value; }
		}

		#region "Checkar"

		/// <summary>
		/// Makes two separate checks on form 205. The first runs on every copy. The second runs
		/// only on the first copy and reports only when exactly one copy exists.
		/// </summary>
		static private void CheckXFields( ref List<FormMessage> messageList )
		{
			string type = "";
			string message = "";
			string description = "";

			long formNoM = 205;
			long multNoM = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm( formNoM );
			while ( multNoM != 0 )
			{
				// Neither checkbox 205000007 nor 205000008 is set on this copy, so no rule has
				// been chosen. One warning is added per such copy, focusing field 205000005.
				if( WinSkattMain.Instance.AnyForm.IsXSet( 205000007, multNoM ) == false && WinSkattMain.Instance.AnyForm.IsXSet( 205000008, multNoM ) == false )
				{
					type = "Varning";
					message = "Du måste under knappen Grunddata på K10 välja vilken regel du vill tillämpa.\nFörenklingsregeln sidan 1 eller Huvudregeln sidan 2.";
					description = "Du måste aktivt välja vilken regel du vill tillämpa.\nHar du räknat på både sidan 1 och 2 bör du kontrollera vilken som är bäst för din kund.\nObservera att du bara kan använda förenklingsregeln på en K10-blankett.";
					messageList.Add( new FormMessage( type, message, description, WinSkattMain.Instance.AnyForm.FormModel.GetForm( 205, multNoM ), 205000005 ) );
				}

				multNoM = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm( formNoM, multNoM );
			}

			// The loop above leaves multNoM at 0, so the first copy is fetched again. Only that
			// copy takes part in the comparison below.
			multNoM = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm( formNoM );
			long noOfMults = WinSkattMain.Instance.AnyForm.NofMultiples( formNoM );

			// Flags when the chosen box pairs with the smaller of fields 205000025 and 205005055.
			// For example, box 007 set with 025 = 10000 and 5055 = 15000 is flagged. Box 008 flags
			// the reverse case, and equal values are never flagged.
			if( 
				( WinSkattMain.Instance.AnyForm.IsXSet( 205000007, multNoM ) == true &&
				  WinSkattMain.Instance.AnyForm.GetField( 205000025, multNoM ) < WinSkattMain.Instance.AnyForm.GetField( 205005055, multNoM ) )
				||
				( WinSkattMain.Instance.AnyForm.IsXSet( 205000008, multNoM ) == true && 
				  WinSkattMain.Instance.AnyForm.GetField( 205005055, multNoM ) < WinSkattMain.Instance.AnyForm.GetField( 205000025, multNoM ) )
			)
			{
				// With two or more K10 copies no warning is given, even when the condition above
				// holds.
				if( noOfMults == 1 )
				{
					type = "Varning";
					message = "Du har på blankett K10 inte valt det bästa alternativet inför nästa års deklaration";
					description = "Denna varning kontrollerar bara hur mycket du har kvar i sparat utdelningsutrymme till nästa år.\n" +
								 " Den tar exempelvis inte hänsyn till om du använt Schablonregeln på mer än ett bolag. " +
								 "Du kanske kan bortse från denna varning";
					messageList.Add( new FormMessage( type, message, description, WinSkattMain.Instance.AnyForm.FormModel.GetForm( 205, multNoM ), 205000005 ) );
				}
			}
		}

		/// <summary>
		/// Runs only when the main form is 102 and it is linked to form 535, and when copy 1 of
		/// form 900 exists. At most one message is added, and it has no target form.
		/// </summary>
		static private void CheckBeloppUnder1000Kr( ref List<FormMessage> messageList )
		{
			string type = "";
			string message = "";
			string description = "";
			bool filledField = false;

			long formNo = WinSkattMain.Instance.AnyForm.GetMainForm();
			if( formNo == 102 )
			{
				// For any other main form, filledField stays false and the whole check is skipped.
				filledField = WinSkattMain.Instance.AnyForm.IsLinked( 102, 535 );
			}

			//Kolla om ett formulär finns
			bool formExist = WinSkattMain.Instance.AnyForm.FormExist( 900, 1 );

			if( filledField == true && formExist == true )
			{
				long startmult = 535;
				bool firstMult = false;
				long multNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm( startmult );
				long yy;
				while( multNo != 0 )
				{
					// Reads every third field from 535000004 to 535000025, which is eight fields
					// in all: 004, 007, 010, 013, 016, 019, 022 and 025.
					for( yy = 535000004; yy <= 535000025; yy += 3 )
					{
						// The "!= 0" test is already covered by "> 0". Only amounts strictly
						// between 0 and 1000 count, so 999 is flagged while 1000, 0 and negative
						// values are not.
						if( WinSkattMain.Instance.AnyForm.GetField( yy, multNo ) != 0 && WinSkattMain.Instance.AnyForm.GetField( yy, multNo ) > 0 && WinSkattMain.Instance.AnyForm.GetField( yy, multNo ) < 1000 )
						{
							// The flag is never reset and the loops do not break. One qualifying
							// amount on any copy of 535 is enough to trigger the warning.
							firstMult = true;
						}
					}
					multNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm( startmult, multNo );
				}
				// A nonzero value in field 900000141 suppresses the warning even when small
				// amounts exist.
				if( firstMult == true && WinSkattMain.Instance.AnyForm.GetField( 900000141, 1 ) == 0 )
				{
					type = "Varning";
					message = "Tjänsteinkomster under 1000 kr finns angivna på KL.";
					description = "Består dessa av sjukpenning eller rehabiliteringspenning, måste detta korrigeras manuellt i skatteberäkningen.\n" +
						"Korrigera underlaget för pensionsavgift. Gå till skatteberäkningen och tryck på knappen pensionsavgift.\n " +
						"Bocka för rutan \"Hämta ej belopp under 1 000 kr\" (Avgår belopp under 1000 kr) så ingen sjukpenning eller\nrehabiliteringpenning ingår i detta belopp.";
					messageList.Add( new FormMessage( type, message, description, null, 0 ) );
				}
			}
		}

		/// <summary>
		/// Each copy of form 185 goes through several independent tests, and each failing test adds
		/// its own message. The same copy can therefore produce several entries. The counter counts
		/// the copies so that a single error can be added after the loop.
		/// </summary>
		static private void CheckN1N2N6( ref List<FormMessage> messageList )
		{
			string type = "";
			string message = "";
			string description = "";

			int counter = 0;
			long formNoM = 185;
			long multNoM = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm( formNoM );
			while( multNoM != 0 )
			{
				counter++;
				// Both fields must be nonzero before they are compared. If either is 0, no
				// difference is reported.
				if( WinSkattMain.Instance.AnyForm.GetField( 185000031, multNoM ) != 0 && WinSkattMain.Instance.AnyForm.GetField( 185000071, multNoM ) != 0 )
				{
					if( WinSkattMain.Instance.AnyForm.GetField( 185000031, multNoM ) != WinSkattMain.Instance.AnyForm.GetField( 185000071, multNoM ) )
					{
						type = "Fel";
						message = "Övergångsposten på blanketten skiljer sig mellan kolumn A och B";
						description = "";
						messageList.Add( new FormMessage( type, message, description, WinSkattMain.Instance.AnyForm.FormModel.GetForm( 185, multNoM ), 185000031 ) );
					}
				}

				// The pair 185000016 / 185000033 is tested here, and the next test repeats the
				// same rule for 185000074 / 185000072. Each test focuses on its own special-post
				// field.
				if( WinSkattMain.Instance.AnyForm.GetField( 185000016, multNoM ) > 0 && WinSkattMain.Instance.AnyForm.GetField( 185000033, multNoM ) != 0 )
				{
					type = "Fel";
					message = "Du har en Särskild post angiven som ger positivt kapitalunderlag";
					description = "Den särskilda posten får bara minska det negativa kapitalunderlaget, ej medföra överskott";
					messageList.Add( new FormMessage( type, message, description, WinSkattMain.Instance.AnyForm.FormModel.GetForm( 185, multNoM ), 185000033 ) );
				}

				if( WinSkattMain.Instance.AnyForm.GetField( 185000074, multNoM ) > 0 && WinSkattMain.Instance.AnyForm.GetField( 185000072, multNoM ) != 0 )
				{
					type = "Fel";
					message = "Du har en Särskild post angiven som ger positivt kapitalunderlag";
					description = "Den särskilda posten får bara minska det negativa kapitalunderlaget, ej medföra överskott";
					messageList.Add( new FormMessage( type, message, description, WinSkattMain.Instance.AnyForm.FormModel.GetForm( 185, multNoM ), 185000072 ) );
				}

				// Field 185000917 is compared against both special posts, 033 here and 072 below.
				// Each warning also requires its own field, 034 or 075, to be positive.
				if( WinSkattMain.Instance.AnyForm.GetField( 185000917, multNoM ) > WinSkattMain.Instance.AnyForm.GetField( 185000033, multNoM ) &&
					WinSkattMain.Instance.AnyForm.GetField( 185000034, multNoM ) > 0 )
				{
					type = "Varning";
					message = "Du har ett större ursprungligt värde för Särskild post än du har vid srukod 929.";
					description = "Du kan minska ditt negativa underlag ytterligare genom att öka din Särskilda post vid kod 929";
					messageList.Add( new FormMessage( type, message, description, WinSkattMain.Instance.AnyForm.FormModel.GetForm( 185, multNoM ), 185000033 ) );
				}

				if( WinSkattMain.Instance.AnyForm.GetField( 185000917, multNoM ) > WinSkattMain.Instance.AnyForm.GetField( 185000072, multNoM ) &&
					WinSkattMain.Instance.AnyForm.GetField( 185000075, multNoM ) > 0 )
				{
					type = "Varning";
					message = "Du har ett större ursprungligt värde för Särskild post än du har vid srukod 948.";
					description = "Du kan minska ditt negativa underlag ytterligare genom att öka din Särskilda post vid kod 948";
					messageList.Add( new FormMessage( type, message, description, WinSkattMain.Instance.AnyForm.FormModel.GetForm( 185, multNoM ), 185000072 ) );
				}

				// Any nonzero value in 185000090 triggers the warning, but focus goes to field
				// 185000085 rather than the field that was tested.
				if( WinSkattMain.Instance.AnyForm.GetField( 185000090, multNoM ) != 0 )
				{
					type = "Varning";
					message = "Du bör kontrollera din ingående expansionsfond på blankett BRE";
					description = "Hämtningen från föregående år kan ha blivit fel vad gäller värdet av din ingående expansionsfond.\n" +
												 "Kontrollera ditt värde på bilaga BRE.\nI vissa fall kunde ett uppdateringsfel i BL Skatt i en tidigare version av tax 2013 förorsaka detta.";
					messageList.Add( new FormMessage( type, message, description, WinSkattMain.Instance.AnyForm.FormModel.GetForm( 185, multNoM ), 185000085 ) );
				}

				multNoM = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm( formNoM, multNoM );
			}
			// With three copies, for example, the message reads "... innehåller 3 N6 blanketter
			// ...". It has no target form, so no single copy is blamed.
			if( counter > 1 )
			{
				type = "Fel";
				message = "Deklarationen innehåller " + FormatString.LongToString( counter ) + " N6 blanketter, endast en är tillåten";
				description = "Om du har flera verksamheter som drivs som enskilda firmor ska de slås ihop och redovisas på en N6.\n" +
											 "Du kan använda dig av vår beräkningsbilaga BN6. Den kan du skapa upp en för varje verksamhet.\nDu kan även göra SIE-importer till denna bilaga. ";
				messageList.Add( new FormMessage( type, message, description, null, 0 ) );
			}
		}

		/// <summary>
		/// Reports copies of form 188 whose field 188000015 is 0, but only when more than one copy
		/// exists. A single copy with a zero number is never flagged.
		/// </summary>
		static private void CheckLopNumber( ref List<FormMessage> messageList )
		{
			long noOfMults = WinSkattMain.Instance.AnyForm.NofMultiples( 188 );

			string type = "";
			string message = "";
			string description = "";

			long multNo = 0;

			if( noOfMults > 1 )
			{
				multNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm( 188 );
				while( multNo != 0 )
				{
					if( WinSkattMain.Instance.AnyForm.GetField( 188000015, multNo ) == 0 )
					{
						type = "Fel";
						message = "Numrering på blanketten är noll.";
						description = "";
						messageList.Add( new FormMessage( type, message, description, WinSkattMain.Instance.AnyForm.FormModel.GetForm( 188, multNo ), 188000015 ) );
					}
					multNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm( 188, multNo );
				}
			}
		}


		/// <summary>
		/// Focus defaults to field 102000010 on copy 1 of form 102. If form 102 is linked to 535,
		/// focus moves to field 535000104 on a copy of 535 instead. That target is used by the
		/// first, third and fourth messages; the second always points at form 102.
		/// </summary>
		static private void CheckJobbSkatt( ref List<FormMessage> messageList )
		{
			string type = "";
			string message = "";
			string description = "";


			long toControl = 102000010;
			long formno = 102;
			long mult = 1;

			if( WinSkattMain.Instance.AnyForm.FormExist( 102, 1 ) == true )
			{
				long multNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm( 535 );
				while( multNo != 0 )
				{
					// The IsLinked arguments do not depend on multNo, so every iteration gets the
					// same result. When linked, the loop ends with mult set to the last copy of
					// 535 visited.
					if( WinSkattMain.Instance.AnyForm.IsLinked( 102, 535 ) == true )
					{
						formno = 535;
						mult = multNo;
						toControl = 535000104;
					}
					multNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm( 535, multNo );
				}

				// Warns when income is present in 102000010 or 102000011 but the basis field
				// 102000928 is 0 and is not marked as an explicit zero.
				if( WinSkattMain.Instance.AnyForm.IsShowZero( 102000928, 1 ) == false )
				{
					if( WinSkattMain.Instance.AnyForm.GetField( 102000010, 1 ) != 0 ||
						WinSkattMain.Instance.AnyForm.GetField( 102000011, 1 ) != 0 )
					{
						if( WinSkattMain.Instance.AnyForm.GetField( 102000928, 1 ) == 0 &&
							WinSkattMain.Instance.AnyForm.IsShowZero( 102000928, 1 ) == false )
						{
							type = "Varning";
							message = "Du har tjänsteinkomst vid punkten 1.1 på INK1 men du har inget underlag för jobbskatteavdrag";
							description = "För att få korrekt skatteberäkning måste underlag för jobbskatteavdrag\n" +
													"anges under knappen jobbskatteavdrag (eller på bilaga KL om du använt den). Om du bara har inkomst från A-kassa, sjukpenning, föräldrapenning\n" +
													"och liknande får du dock inget jobbskatteavdrag och då kan du bortse från denna varning";
							messageList.Add( new FormMessage( type, message, description, WinSkattMain.Instance.AnyForm.FormModel.GetForm( formno, mult ), toControl ) );
						}
					}
				}

				// An error when the basis in 102000928 exceeds the income from GetOneOfTwoValues.
				// For example, income 300000 with a basis of 320000 is flagged, while equal
				// amounts are not.
				if( WinSkattMain.Instance.AnyForm.GetOneOfTwoValues( 102000010, 102000011 ) < WinSkattMain.Instance.AnyForm.GetField( 102000928, 1 ) )
				{
					type = "Fel";
					message = "Kontrollera din jobbskatteavdragsgrundande inkomst för punkt 1.1";
					description = "Du har angett högre inkomst som jobbskatteavdragsgrundande under knapppen jobbskatteavdrag än vad du har vid punkt 1.1 på INK1.";
					messageList.Add( new FormMessage( type, message, description, WinSkattMain.Instance.AnyForm.FormModel.GetForm( 102, 1 ), 102000010 ) );
				}

				// Income at 102000024 with no explicit zero in 102000025 and nothing in 102000947
				// gives a warning. The next test applies the same pattern to 102000027, 102000028
				// and 102000946.
				if( WinSkattMain.Instance.AnyForm.GetField( 102000024, 1 ) != 0 && WinSkattMain.Instance.AnyForm.IsShowZero( 102000025, 1 ) == false && WinSkattMain.Instance.AnyForm.GetField( 102000947, 1 ) == 0 )
				{
					type = "Varning";
					message = "Kontrollera att dina inkomster vid kod 1.5 på INK1 ger rätt till jobbskatteavdrag.";
					description = "Om någon av inkomsterna vid kod 1.5 på INK1 inte ger rätt till\njobbskatteavdrag ska du gå in under knappen Jobbskatteavdrag (eller på bilaga KL om du använt den) och lägga in vilket belopp\nsom INTE är jobbskatteavdragsgrundande eller ändra på KL om du använt den.";
					messageList.Add( new FormMessage( type, message, description, WinSkattMain.Instance.AnyForm.FormModel.GetForm( formno, mult ), toControl ) );
				}

				if( WinSkattMain.Instance.AnyForm.GetField( 102000027, 1 ) != 0 && WinSkattMain.Instance.AnyForm.IsShowZero( 102000028, 1 ) == false && WinSkattMain.Instance.AnyForm.GetField( 102000946, 1 ) == 0 )
				{
					type = "Varning";
					message = "Kontrollera att dina inkomster vid punkt 1.6 på INK1 ger rätt till jobbskatteavdrag.";
					description = "Om någon av inkomsterna vid kod 1.6 på INK1 inte ger rätt till\njobbskatteavdrag ska du gå in under knappen Jobbskatteavdrag (eller på bilaga KL om du använt den) och lägga in vilket belopp\nsom INTE är jobbskatteavdragsgrundande eller ändra på KL om du använt den.";
					messageList.Add( new FormMessage( type, message, description, WinSkattMain.Instance.AnyForm.FormModel.GetForm( formno, mult ), toControl ) );
				}
			}
		}

		/// <summary>
		/// Applies the same test to every copy of forms 780 and 784. Any non-empty text in X field
		/// 040 of a copy gives a warning, with focus on field 090 of that copy.
		/// </summary>
		static private void CheckFormFaabUtdelutrymme( ref List<FormMessage> messageList )
		{
			string type = "";
			string message = "";
			string description = "";

			long formno = 780;
			long multNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm( formno );
			while( multNo != 0 )
			{
				if( WinSkattMain.Instance.AnyForm.GetXField( 780000040, multNo ) != "" )
				{
					type = "Varning";
					message = "Du uppfyller inte lönekravet";
					description = "Du uppfyller inte lönekravet på sidan 2. Inget löneutrymme kommer att beräknas";
					messageList.Add( new FormMessage( type, message, description, WinSkattMain.Instance.AnyForm.FormModel.GetForm( 780, multNo ), 780000090 ) );
				}
				multNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm( formno, multNo );
			}

			formno = 784;
			multNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm( formno );
			while( multNo != 0 )
			{
				if( WinSkattMain.Instance.AnyForm.GetXField( 784000040, multNo ) != "" )
				{
					type = "Varning";
					message = "Du uppfyller inte lönekravet";
					description = "Du uppfyller inte lönekravet på sidan 2. Inget löneutrymme kommer att beräknas";
					messageList.Add( new FormMessage( type, message, description, WinSkattMain.Instance.AnyForm.FormModel.GetForm( 784, multNo ), 784000090 ) );
				}
				multNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm( formno, multNo );
			}
		}

		#endregion

		#region "Help"
		/// <summary>
		/// Returns "0" without reading the form when either number is 0. Otherwise it returns the
		/// formatted field value, with an empty formatted result replaced by "0", so the result is
		/// never empty. For example, GetFieldString(0, 1) returns "0".
		/// </summary>
		private static string GetFieldString( long fieldNo, long multNo )
		{
			string result = "0";
			if( fieldNo != 0 && multNo != 0 )
			{
				result = FormatString.DoubleToString( WinSkattMain.Instance.AnyForm.GetField( fieldNo, multNo ) );
				if( result.Length == 0 )
				{
					result = "0";
				}
			}
			return result;
		}
		#endregion //help

		#region Properties

		/// <summary>
		/// Hides the base Instance and creates a WinSkattWarningManager in the shared instance
		/// field on first access. The cast requires that field to hold this type; an object of
		/// another type stored there first would make the cast throw InvalidCastException.
		/// </summary>
		public new static WinSkattWarningManager Instance
		{
			get
			{
				if( instance == null )
				{
					instance = new WinSkattWarningManager();
				}
				return ( WinSkattWarningManager )instance;
			}
		}


		#endregion //Properties
	}
}
