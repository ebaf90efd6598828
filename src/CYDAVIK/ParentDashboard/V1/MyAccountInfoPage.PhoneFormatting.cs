using System;
using System.Linq;
using System.Text;

namespace CYDAVIK.ParentDashboard.V1
{
	public partial class MyAccountInfoPage
	{
		/// <summary>
		/// Format string for String.Format(..., Int64) that lays a phone number out like the market's
		/// placeholder (e.g. XXX-XXX-XXXX), for as many digits as the given phone has (all of them when
		/// phone is null). Zero placeholders keep leading zeros; without dashes the digits run on.
		/// </summary>
		string GetPhoneFormatting(string phone, bool withDashes)
		{
			string placeholder = GetPhonePlaceholder();
			int digits = (phone == null) ? placeholder.Count(c => c == 'X') : phone.Count(Char.IsDigit);

			StringBuilder format = new StringBuilder("{0:");
			int used = 0;
			foreach (char c in placeholder)
			{
				if (used == digits)
				{
					break;
				}

				if (c == 'X')
				{
					format.Append('0');
					used++;
				}
				else if (withDashes)
				{
					format.Append(c);
				}
			}

			if (used == 0)
			{
				format.Append('0');
			}

			return format.Append('}').ToString();
		}
	}
}
