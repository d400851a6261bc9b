/*
 * Declares the GDI and user32 calls, structures and constants that the text view draws with. The
 * structures use sequential layout, so they marshal field by field into their native forms.
 */
using System;
using System.Runtime.InteropServices;

namespace e2_Raamat.tekst
{
	/// <summary>
	/// Windows GDI declarations that the text view draws with. Under Mono, e2-Raamat.exe.config maps
	/// gdi32.dll and user32.dll to the stand-in in stubs/win32.
	/// </summary>
	public class WIN32
	{
		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
			public RECT(int nLeft, int nTop, int nRight, int nBottom){
				Left = nLeft;
				Top = nTop;
				Right = nRight;
				Bottom = nBottom;
			}
			/// <summary>
			/// Rectangle stores a width and a height, while Right and Bottom are computed edges, so
			/// Rectangle(4, 4, 10, 5) becomes RECT(4, 4, 14, 9).
			/// </summary>
			public RECT(System.Drawing.Rectangle r) : this(r.Left, r.Top, r.Right, r.Bottom){
			}
		}

		public enum BkMode : int { TRANSPARENT = 1, OPAQUE = 2 }
		public enum PenStyle : int { PS_SOLID = 0, PS_DASH = 1, PS_DOT = 2 }
		public enum BrushStyle : uint { BS_SOLID = 0, BS_HOLLOW = 1, BS_HATCHED = 2 }
		public enum HatchStyle : ulong { HS_HORIZONTAL = 0, HS_VERTICAL = 1 }

		[StructLayout(LayoutKind.Sequential)]
		public struct LOGBRUSH
		{
			public BrushStyle lbStyle;
			public UInt32 lbColor;
			public HatchStyle lbHatch;		// ULONG_PTR
		}

		/// <summary>
		/// The colour is a Win32 COLORREF in 0x00BBGGRR order, and the returned brush handle stays
		/// allocated until it is passed to DeleteObject.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateSolidBrush(int crColor);

		[DllImport("user32.dll")]
		public static extern int FillRect(IntPtr hDC, ref RECT lprc, IntPtr hbr);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);

		[DllImport("gdi32.dll")]
		public static extern int SetTextColor(IntPtr hdc, int crColor);

		[DllImport("gdi32.dll")]
		public static extern int SetBkMode(IntPtr hdc, BkMode iBkMode);

		/// <summary>
		/// For TextOutW the last argument counts UTF-16 characters, not bytes, so a string's Length
		/// is the count to pass.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "TextOutW", CharSet = CharSet.Unicode)]
		public static extern bool TextOut(IntPtr hdc, int nXStart, int nYStart, string lpString, int cbString);

		/// <summary>
		/// Returns the object it replaced; selecting that back before DeleteObject keeps a deleted
		/// pen or brush out of the device context.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreatePen(PenStyle fnPenStyle, int nWidth, UInt32 crColor);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateBrushIndirect(ref LOGBRUSH lplb);

		/// <summary>
		/// Draws the outline with the selected pen and fills with the selected brush; the right and
		/// bottom coordinates are excluded.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern bool Rectangle(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);

		/// <summary>
		/// Passing IntPtr.Zero for lpPoint skips reporting the old position, and LineTo then draws
		/// from here up to, but not including, its end point.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern bool MoveToEx(IntPtr hdc, int X, int Y, IntPtr lpPoint);

		[DllImport("gdi32.dll")]
		public static extern bool LineTo(IntPtr hdc, int nXEnd, int nYEnd);
	}
}
