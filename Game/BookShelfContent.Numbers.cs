using UnityEngine;

public partial class BookShelfContent
{
	/// <summary>
	/// True for the digits 0 to 9, the characters of an Apple ID in a store link.
	/// </summary>
	public virtual bool isNumber(char c)
	{
		return c >= '0' && c <= '9';
	}
}
