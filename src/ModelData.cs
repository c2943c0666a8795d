/*
 * Builds a twelve-entry list pairing month numbers with image names, and notifies listeners
 * whenever the current index is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Calendar
{

    public class ModelData : INotifyPropertyChanged
	{
		int _currentIndex;
		String PropertyName;
		public event PropertyChangedEventHandler PropertyChanged;
		public List<StringData> uris { get; set; }
		public int CurrentIndex { 
			get { 
				return _currentIndex; 
			} 
			set 
			{
				_currentIndex = value;  
				// Raised on every set, even when the value is unchanged; the name comes from the
				// constructor.
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
            } 
		}
		private readonly String year = "img2021";
		private readonly String extn = ".webp";
		public ModelData()
		{
			uris = new List<StringData>();
			for (int i = 1; i < 13; i++)
			{
				// Pads months below 10 with a zero, e.g. 3 gives "img202103.webp".
				string img = year + ((i < 10) ? "0":"") + i+ extn;
				uris.Add(new StringData { uri = img, Month=i });
			}
			PropertyName = "CurrentIndex";
		}
        public class StringData
        {
			public int Month;
            public string uri { get; set; }
        }
    }

}
