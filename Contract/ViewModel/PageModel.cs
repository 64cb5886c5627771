/*
 * Holds six named font sizes for a page, and each one raises PropertyChanged with its own name
 * when set, so bound views refresh. SetFontSize picks a wide or a narrow set of sizes from a
 * resource lookup based on screen width. It pushes each size through these setters, so every
 * change notifies. The sizes are stored as whole numbers even though they are exposed as doubles.
 */
using System.ComponentModel;
using System.Text;

namespace Contract.ViewModel
{
    public class PageModel : Contract.Model.BaseVM, INotifyPropertyChanged
    {
		//https://developer.xamarin.com/guides/cross-platform/xamarin-forms/fonts-and-styles/fonts/
		//https://developer.xamarin.com/recipes/xamarin-forms/ui-controls/font-size/
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The backing fields are ints, so each setter truncates: assigning 12.7 stores 12 and
		/// later returns 12.0. These starting values hold until SetFontSize or a setter runs.
		/// </summary>
		private int _tinyFontSize = 6;
		public double TinyFontSize
		{
			get 
			{
				return _tinyFontSize;
			}
			set
			{
				_tinyFontSize = (int)value;
				// This is raised on every set, even when the value is unchanged.
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TinyFontSize"));
			}
		}

		private int _smallFontSize = 8;
		public double SmallFontSize
		{
			get 
			{
				return _smallFontSize;
			}
			set
			{
				_smallFontSize = (int)value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SmallFontSize"));
			}
		}

		private int _mediumFontSize = 12;
		public double MediumFontSize
		{
			get 
			{
				return _mediumFontSize;
			}
			set
			{
				_mediumFontSize = (int)value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MediumFontSize"));
			}
		}

		private int _largeFontSize = 16;
		public double LargeFontSize
		{
			get
			{
				return _largeFontSize;
			}
			set
			{
				_largeFontSize = (int)value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LargeFontSize"));
			}
		}

		private int _hugeFontSize = 26;
		public double HugeFontSize
		{
			get
			{
				return _hugeFontSize;
			}
			set
			{
				_hugeFontSize = (int)value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("HugeFontSize"));
			}
		}

		private int _jumboFontSize = 36;
		public double JumboFontSize
		{
			get
			{
				return _jumboFontSize;
			}
			set
			{
				_jumboFontSize = (int)value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("JumboFontSize"));
			}
		}

		public void SetFontSize(int width)
		{
			// A width of 501 or more takes the WIDE keys, and a width of exactly 500 falls to
			// NARROW.
			if (width > 500)
			{
				// int.Parse throws if a resource string is not an integer. The sizes are set in
				// order from Tiny to Jumbo, so a failure partway leaves the earlier sizes already
				// changed.
				TinyFontSize = int.Parse(Contract.Model.BaseVM.Resources.GetString("PT_FONTSIZE_WIDE_TINY"));
				SmallFontSize = int.Parse(Contract.Model.BaseVM.Resources.GetString("PT_FONTSIZE_WIDE_SMALL"));
				MediumFontSize = int.Parse(Contract.Model.BaseVM.Resources.GetString("PT_FONTSIZE_WIDE_MEDIUM"));
				LargeFontSize = int.Parse(Contract.Model.BaseVM.Resources.GetString("PT_FONTSIZE_WIDE_LARGE"));
				HugeFontSize = int.Parse(Contract.Model.BaseVM.Resources.GetString("PT_FONTSIZE_WIDE_HUGE"));
				JumboFontSize = int.Parse(Contract.Model.BaseVM.Resources.GetString("PT_FONTSIZE_WIDE_JUMBO"));
			}
			else
			{
				// These are the same six keys with NARROW in place of WIDE, parsed and notified
				// the same way.
				TinyFontSize = int.Parse(Contract.Model.BaseVM.Resources.GetString("PT_FONTSIZE_NARROW_TINY"));
				SmallFontSize = int.Parse(Contract.Model.BaseVM.Resources.GetString("PT_FONTSIZE_NARROW_SMALL"));
				MediumFontSize = int.Parse(Contract.Model.BaseVM.Resources.GetString("PT_FONTSIZE_NARROW_MEDIUM"));
				LargeFontSize = int.Parse(Contract.Model.BaseVM.Resources.GetString("PT_FONTSIZE_NARROW_LARGE"));
				HugeFontSize = int.Parse(Contract.Model.BaseVM.Resources.GetString("PT_FONTSIZE_NARROW_HUGE"));
				JumboFontSize = int.Parse(Contract.Model.BaseVM.Resources.GetString("PT_FONTSIZE_NARROW_JUMBO"));
            }
        }
    }
}
