using System;
using System.Collections.Generic;
using CoreFileSerializer;

namespace CoreInfo {
/// <summary>
/// Denna klass injicerar vi i programmet
/// Vi använder oss av denna klass för att spara ner
/// genererings relaterade data och data som vi vill återanvända
/// </summary>
    [Serializable]
	public abstract class AppData
	{
	    protected string _status;
		protected string _filNamn;
		protected string _datumPoborjad;
		protected string _datumFardig;
	    protected string _datumTillSKM = "";
		protected bool _notWK;
		protected string _lastWorksheet;
		protected string _handlaggare; // alltid sort code här
        protected string _handlaggareNamn; // alltid fullständigt namn här
	    protected string _formMode;
		
		protected List<Rakenskapsar> _rakenArList;
		protected List<object> _contextButtonStatusList; 
		protected List<object> _contextPopupButtonStatusList; 
		protected List<string> _quickMessageIgnoreList; 
		protected List<object> _appDataList;
		protected List<string> _savedTabItems;
    
        public AppData ()
		{
	        // The constructor goes through ResetAppData, so a new instance and a reset instance
	        // start from the same defaults.
	        ResetAppData();
		}

		/// <summary>
		/// Denna ska nollställa allt som inte måste finnas kvar för kommande generering 
		/// (så att vi inte fortsätter med fel status, diagram, inställningar osv)
		/// </summary>
		public void ResetAppData()
		{
		    // A reset document starts as not begun. The status is kept as a numeric string from
		    // AppDataConstants, not as a number.
		    _status = AppDataConstants.StatusEjPaborjad;
		    _filNamn = "";
		    _datumPoborjad = "";
		    _datumFardig = "";
		    _datumTillSKM = "";
		    // The flag starts true. Keep this default in step with whatever reads NotWK after a
		    // reset.
		    _notWK = true;
		    _handlaggare = "";
		    _handlaggareNamn = "";
			_formMode = "";
		    // The lists are replaced with new instances rather than cleared, so a list handed out
		    // earlier through a property keeps its old contents.
		    _rakenArList = new List<Rakenskapsar>();
		    _contextButtonStatusList = new List<object>();
		    _contextPopupButtonStatusList = new List<object>();
		    _appDataList = new List<object>();
		    _savedTabItems = new List<string>();
		    _quickMessageIgnoreList = new List<string>();
		    _lastWorksheet = "";
		}
		
		/// <summary>
		/// Lägger till ett intervall sist
		/// </summary>
		/// <param name="rakenAr"></param>
		public void AddRakenAr(string rakenAr)
		{
			AddRakenAr(new Rakenskapsar(rakenAr));
		}
		
		/// <summary>
		/// Lägger till ett intervall sist
		/// </summary>
		/// <param name="rakenAr"></param>
		public void AddRakenAr(Rakenskapsar rakenAr)
		{
            AddRakenAr(rakenAr, _rakenArList.Count);
		}
		
		public void AddRakenAr(string rakenAr, int index)
		{
            AddRakenAr(new Rakenskapsar(rakenAr), index);
		}
		
		/// <summary>
		/// The new entry gets an id one above the highest id already in the list. An empty list
		/// gives 0, and ids 0, 3, 1 give 4. Ids of removed entries can be handed out again only if
		/// they were the highest. The caller's value of MyUniqueID is always overwritten.
		/// </summary>
		public void AddRakenAr(Rakenskapsar rakenAr, int index)
		{
		    int id = -1;
            for (int i = 0; i < _rakenArList.Count; i++)
            {
                if (_rakenArList[i].MyUniqueID > id)
                    id = _rakenArList[i].MyUniqueID;
            }
		    rakenAr.MyUniqueID = id + 1;
			// The index must lie between 0 and Count; List.Insert throws otherwise. Inserting does
			// not renumber the ids of existing entries.
			_rakenArList.Insert(index,rakenAr);
		}

        /// <summary>
        /// Appends an empty interval with the next free id. The RakenAr and FRakenAr setters use it
        /// to make sure positions 0 and 1 exist before writing to them.
        /// </summary>
        private void InternalAddRakenAr()
        {
            Rakenskapsar rakenAr = new Rakenskapsar();
            int id = -1;
            for (int i = 0; i < _rakenArList.Count; i++)
            {
                if (_rakenArList[i].MyUniqueID > id)
                    id = _rakenArList[i].MyUniqueID;
            }
            rakenAr.MyUniqueID = id + 1;
            _rakenArList.Insert(_rakenArList.Count,rakenAr);
        }

        /// <summary>
        /// Gives the entry the id it would get if appended, without adding it to the list.
        /// </summary>
        public void UpdateMyUniqueID(Rakenskapsar rakenAr)
        {
            int id = -1;
            for (int i = 0; i < _rakenArList.Count; i++)
            {
                if (_rakenArList[i].MyUniqueID > id)
                    id = _rakenArList[i].MyUniqueID;
            }
            rakenAr.MyUniqueID = id + 1;
        }

        /// <summary>
		/// Hämtar aktiv status för knapp i kontextuell meny.
		/// Om man inte hittar den aktiva status för knappen, defaulta att den inte är aktiv.
		/// </summary>
		/// <param name="formNo"></param>
		/// <param name="multNo"></param>
		/// <param name="contextBtn"></param>
		/// <returns>Aktiv status för knappen</returns>
        public bool GetContextButtonStatus(Int64 formNo, Int64 multNo, string contextBtn)
        {
			if (_contextButtonStatusList.Count > 0){
				foreach (object[] saveLine in _contextButtonStatusList) {
					if (Int64.Parse(saveLine[0].ToString()) == formNo &&
						Int64.Parse(saveLine[1].ToString()) == multNo &&
						(string)saveLine[2] == contextBtn){
						// The fourth element must be a boxed bool, or the cast throws.
						return ((bool)saveLine[3]);
					}
				}
			}
			return false;
        }
        
        /// <summary>
        /// Remove contextButton status
        /// </summary>
        /// <param name="formNo"></param>
        /// <param name="multNo"></param>
        /// <param name="contextBtn"></param>
		public void RemoveContextButtonStatus(Int64 formNo, Int64 multNo, string contextBtn = "")
		{
			if (_contextButtonStatusList.Count > 0){
				foreach (object[] saveLine in _contextButtonStatusList) {
					if (Int64.Parse(saveLine[0].ToString()) == formNo &&
						Int64.Parse(saveLine[1].ToString()) == multNo){
						if ((string)saveLine[2] == contextBtn || contextBtn == "")
						{
							// Only the first match is removed. Returning right after the removal
							// means the foreach never steps an enumerator over a list that has
							// just changed.
							_contextButtonStatusList.Remove(saveLine);
							return;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Hämtar aktiv status för knapp i kontextuell meny popup
		/// Om man inte hittar den aktiva status för knappen, defaulta att den inte är aktiv.
		/// </summary>
		/// <param name="formNo"></param>
		/// <param name="multNo"></param>
		/// <param name="contextBtn"></param>
		/// <param name="index"></param>
		/// <returns>Aktiv status för knappen</returns>
        public bool GetContextPopupButtonStatus(Int64 formNo, Int64 multNo, string contextBtn, Int64 index)
        {
			if (_contextPopupButtonStatusList.Count > 0){
				foreach (object[] saveLine in _contextPopupButtonStatusList) {
					if (Int64.Parse(saveLine[0].ToString()) == formNo &&
					    Int64.Parse(saveLine[1].ToString()) == multNo &&
					    (string)saveLine[2] == contextBtn &&
					    Int64.Parse(saveLine[3].ToString()) == index){
						return ((bool)saveLine[4]);
					}
				}
			}
			return false;
        }
        
        /// <summary>
        /// Remove contextPopupButton status on specific form and multi
        /// </summary>
        /// <param name="formNo"></param>
        /// <param name="multNo"></param>
        public void RemoveContextPopupButtonStatus(Int64 formNo, Int64 multNo)
        {
			if (_contextPopupButtonStatusList.Count > 0){
				// Walks backwards so that RemoveAt does not shift the positions of lines still to
				// be checked. This overload removes every popup line for the form and multi.
				for (int i = _contextPopupButtonStatusList.Count; i > 0; i--){
					object[] saveLine = _contextPopupButtonStatusList[i-1] as object[];
					if (Int64.Parse(saveLine[0].ToString()) == formNo &&
						Int64.Parse(saveLine[1].ToString()) == multNo){
						_contextPopupButtonStatusList.RemoveAt(i-1);
					}
				}
			}
        }
        
        public void RemoveContextPopupButtonStatus(Int64 formNo, Int64 multNo, string contextBtn, Int64 index)
        {
			if (_contextPopupButtonStatusList.Count > 0){
				foreach (object[] saveLine in _contextPopupButtonStatusList) {
					if (Int64.Parse(saveLine[0].ToString()) == formNo &&
					    Int64.Parse(saveLine[1].ToString()) == multNo &&
					    (string)saveLine[2] == contextBtn &&
					    Int64.Parse(saveLine[3].ToString()) == index){
						// Removes only the first line that matches all four keys, then returns
						// before the enumerator moves on.
						_contextPopupButtonStatusList.Remove(saveLine);
						return;
					}
				}
			}
        }
        
        /// <summary>
        /// Each app-data line is a pair of name and string value. A missing name gives an empty
        /// string, so a missing name and a stored empty value look the same.
        /// </summary>
        public string GetAppData(string name)
        {
        	if (_appDataList.Count > 0) {
				foreach (object[] saveLine in _appDataList) {
					if (((string)saveLine[0]) == name) {
						return ((string)saveLine[1]);
					}
				}
			}
        	return "";
        }
        
        public void RemoveAppData(string name)
        {
        	if (_appDataList.Count > 0) {
				foreach (object[] saveLine in _appDataList) {
					if (((string)saveLine[0]) == name) {
						_appDataList.Remove(saveLine);
						return;
					}
				}
			}
        }
        
        /// <summary>
        /// Set value of a general object list in an. The object can be reverted to its intended type.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="saveList">in object</param>
        /// <param name="value"></param>
        public static void SetValueByName(string name, ref List<object> saveList, object value) {
        	for (int i = 0; i < saveList.Count; i++) {
        		if (saveList[i].GetType() == typeof(string)) {
        			string[] txtsplit = saveList[i].ToString().Split(new char[] {'='});
					if (txtsplit[0] == name) {
						string newVal = "";
						if (value.GetType() == typeof(string)) {
							newVal = ((string)value);
						} else if (value.GetType() == typeof(bool)) {
							// Bools go through the serializer's own text form so they read back
							// the same way the file format writes them.
							newVal = FileSerializer.Constants.BoolToString((bool)value);
						}
						saveList[i] = txtsplit[0] + "=" + newVal;
					}
				}
        	}
        }
        
        /// <summary>
        /// Get value of a general object list in an SRUContext. The object can be reverted to its intended type.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="saveList"></param>
        /// <returns>string or null if not found</returns>
        public static string GetValueByName(string name, List<object> saveList) {
        	for (int i = 0; i < saveList.Count; i++) {
        		if (saveList[i].GetType() == typeof(string)) {
        			string[] txtsplit = saveList[i].ToString().Split(new char[] {'='});
					if (txtsplit[0] == name) {
						// Takes everything after the first '=', so a value that itself holds '='
						// comes back whole. For "a=b=c" the result is "b=c".
						return saveList[i].ToString().Substring((txtsplit[0]).Length + 1);
					}
				}
        	}
        	return null;
        }
        
        /// <summary>
        /// Set value of a general object list in an SRUContext. The newlist is intended to be a List<object>, which
        /// is the only kind of List we (as is now) save to the xml file and to String arrays.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="saveList"></param>
        /// <param name="newlist"></param>
        public static void SetListByName(string name, ref List<object> saveList, List<object> newlist) {
        	for (int i = 0; i < saveList.Count; i++) {
        		if (saveList[i].GetType() == typeof(string) && saveList[i].ToString().Split(new char[] {'='})[0] == name) {
        			List<object> arr2 = saveList[i+1] as List<object>;
					arr2.Clear();
					for (int j = 0; j < newlist.Count; j++) {
						arr2.Add(newlist[j]);
					}
					break;
				}
        	}
        }
        
        /// <summary>
        /// Get list from SRUContext by identifier / variable name. Please note that only
        /// the List<object> type is supported with this method, which is the only type supported
        /// for saving and loading from xml file.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="saveList"></param>
        /// <returns></returns>
        public static List<object> GetListByName(string name, List<object> saveList) {
        	for (int i = 0; i < saveList.Count; i++) {
        		if (saveList[i].GetType() == typeof(string) && saveList[i].ToString().Split(new char[] {'='})[0] == name) {
					// Returns the entry right after the name marker, or null if that entry is not
					// a List<object>.
					return saveList[i+1] as List<object>;
				}
        	}
        	return null;
        }

		public string Status {
			get { return _status; }
			set { _status = value; }
		}
		
		public string FilNamn {
			get { return _filNamn; }
			set { _filNamn = value; }
		}

	    public string DatumPoborjad
	    {
	        get { return _datumPoborjad; }
	        set { _datumPoborjad = value; }
	    }
	    public string DatumFardig
	    {
	        get { return _datumFardig; }
	        set { _datumFardig = value; }
	    }
	    public string DatumTillSKM
	    {
	        get { return _datumTillSKM; }
	        set { _datumTillSKM = value; }
	    }

	    public bool NotWK {
			get { return _notWK; }
			set { _notWK = value; }
		}
		
		public string LastWorksheet {
			get { return _lastWorksheet; }
			set { _lastWorksheet = value; }
		}
		
		public List<string> QuickMessageIgnoreList {
			get { return _quickMessageIgnoreList; }
			set { _quickMessageIgnoreList = value; }
		}
		
		/// <summary>
		/// Sort code here
		/// </summary>
		public string Handlaggare {
			get { return _handlaggare; }
			set { _handlaggare = value; }
		}

	    public string HandlaggareNamn
	    {
	        get { return _handlaggareNamn; }
	        set { _handlaggareNamn = value; }
	    }

	    public string FormMode
		{
			get { return _formMode; }
			set { _formMode = value; }
		}
		
		/// <summary>
		/// List with string
		/// </summary>
		public List<string> SavedTabItems {
			get { return _savedTabItems; }
			set { _savedTabItems = value; }
		}

	    public List<Rakenskapsar> RakenArList
	    {
	        get { return _rakenArList; }
	        set { _rakenArList = value; }
	    }

	    public Rakenskapsar GetRakenskapsar(string rakenskapsar)
	    {
            foreach (Rakenskapsar obj in _rakenArList)
            {
                if (obj.Intervall == rakenskapsar)
                {
                    return obj;
                }
            }
            return null;
	    }

		/// <summary>
		/// Position 0 holds the current fiscal year. Getters for positions that do not exist return
		/// an empty string instead of throwing.
		/// </summary>
		public string RakenAr {
			get {
				if (_rakenArList.Count > 0)
					return _rakenArList[0].Intervall;
				return "";
			}
			set {
			    if (_rakenArList.Count == 0)
			        InternalAddRakenAr();
                _rakenArList[0].Intervall = value;
			}
		}
		
		public string FRakenAr {
			get {
				if (_rakenArList.Count > 1)
					return _rakenArList[1].Intervall;
				return "";
			}
			set {
                // An empty value is ignored, so setting the previous year to "" never creates list
                // entries.
                if (value == "")
                    return;
			    // Pads the list up to two entries so that position 1 exists, giving each padded
			    // entry its own id.
			    if (_rakenArList.Count == 1)
			        InternalAddRakenAr();
                else if (_rakenArList.Count == 0)
                {
                    InternalAddRakenAr();
                    InternalAddRakenAr();
                }
                _rakenArList[1].Intervall = value;
			}
		}
		
		public string FFRakenAr {
			get {
				if (_rakenArList.Count > 2)
					return _rakenArList[2].Intervall;
				return "";
			}
		}
		
		public string F3RakenAr {
			get {
				if (_rakenArList.Count > 3)
					return _rakenArList[3].Intervall;
				return "";
			}
		}
		
		public string F4RakenAr {
			get {
				if (_rakenArList.Count > 4)
					return _rakenArList[4].Intervall;
				return "";
			}
		}

		/// <summary>
		/// The last entry in the list, which is the oldest year when position 0 is the current one.
		/// </summary>
		public string StartRakenAr {
			get {
				if (_rakenArList.Count > 0)
					return _rakenArList[_rakenArList.Count-1].Intervall;
				return "";
			}
		}

        /// <summary>
        /// Only adds new values at the moment. Cannot handle updates.
        /// </summary>
        /// <param name="value"></param>
		public object AddContextButtonStatus {
			set {
				if (_contextButtonStatusList.Count > 0){
					foreach (object[] saveLine in _contextButtonStatusList) {
						Int64 formNo = Int64.Parse(saveLine[0].ToString());
						Int64 multNo = Int64.Parse(saveLine[1].ToString());
						string itemName = (string)saveLine[2];
					    object[] valLine = (object[])value;
						Int64 valFormNo = Int64.Parse(valLine[0].ToString());
						Int64 valMultNo = Int64.Parse(valLine[1].ToString());
						string valItemName = (string)valLine[2];
						if (formNo == valFormNo && multNo == valMultNo && itemName == valItemName){
							return;
						}
					}
				}
        		_contextButtonStatusList.Add(value);
			}
		}

	    public object AddContextPopupButtonStatus
	    {
	        set
	        {
	            if (_contextPopupButtonStatusList.Count > 0)
	            {
	                foreach (object[] saveLine in _contextPopupButtonStatusList)
	                {
	                    Int64 formNo = Int64.Parse(saveLine[0].ToString());
	                    Int64 multNo = Int64.Parse(saveLine[1].ToString());
	                    string itemName = (string) saveLine[2];
	                    Int64 itemNo = Int64.Parse(saveLine[3].ToString());
	                    // The value must be an object array laid out as for
	                    // GetContextPopupButtonStatus. A line with the same four keys makes the
	                    // call a no-op, leaving the old bool in place.
	                    object[] valLine = (object[])value;
	                    Int64 valFormNo = Int64.Parse(valLine[0].ToString());
	                    Int64 valMultNo = Int64.Parse(valLine[1].ToString());
	                    string valItemName = (string) valLine[2];
	                    Int64 valItemNo = Int64.Parse(valLine[3].ToString());
	                    if (formNo == valFormNo && multNo == valMultNo && itemName == valItemName && itemNo == valItemNo)
	                    {
	                        return;
	                    }
	                }
	            }
	            _contextPopupButtonStatusList.Add(value);
	        }
	    }
	    /// <summary>
	    /// The value must be an object array of name and string value. An existing name gets its
	    /// value overwritten in place; otherwise the array is appended as a new line.
	    /// </summary>
	    public object AddOrUpdateAppData
	    {
	        set
	        {
                if (_appDataList.Count > 0){
					foreach (object[] saveLine in _appDataList) {
						string name1 = (string)saveLine[0];
						string value1 = (string)saveLine[1];
						object[] valLine = (object[])value;
						string name2 = (string)valLine[0];
						string value2 = (string)valLine[1];
						if (name1 == name2){
							if (value1 != value2)
								saveLine[1] = value2;
							return;
						}
					}
				}
        		_appDataList.Add(value);
	        }
	    }
	    #region Nested type: Rakenskapsar
        [Serializable]
	    public class Rakenskapsar
	    {
			//cannot make this readonly as it has to be assigned :-/
	        public int MyUniqueID = 0;
	        public string Intervall = "";
		    
		    public Rakenskapsar()
		    {
		    }
		    
		    public Rakenskapsar(Rakenskapsar other)
		    {
		        Intervall = other.Intervall;
		        MyUniqueID = other.MyUniqueID;
		    }

		    public Rakenskapsar(string intervall)
		    {
		        Intervall = intervall;
		    }

		    public Rakenskapsar(string intervall, int myUniqueID)
		    {
		        Intervall = intervall;
		        MyUniqueID = myUniqueID;
		    }
		    
		    public void Copy(Rakenskapsar other)
		    {
		        Intervall = other.Intervall;
		        MyUniqueID = other.MyUniqueID;
		    }

            /// <summary>
            /// The list is framed by "~&lt;~" and "~&gt;~" markers around interval and id.
            /// FromSaveList reads from its first element, so it expects the inner list without the
            /// opening marker.
            /// </summary>
            public List<object> GetAsSaveList()
            {
                return new List<object>{"~<~",
                    Intervall,
                    MyUniqueID.ToString ()
                ,"~>~"};
            }

            public void FromSaveList(List<object> saveList)
            {
                var i = 0;
                Intervall = (string) saveList[i++];
                // The id must be stored as a string; a boxed int fails the cast.
                MyUniqueID = int.Parse((string)saveList[i++]);
            }
	    }
	    #endregion
	}
}
