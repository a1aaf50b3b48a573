/*
 * Shows captured register reads and writes as rows in a multi-column tree, and lets the user
 * switch the Address and Data columns between hex, decimal and binary. Rows come in through
 * DisplayInfo, DisplayRegisterInfo and AddText. Each formats its values from the checked Format
 * menu items and appends entries to one shared TreeModel. Picking a new base stores a target
 * string and then rewrites every row in place. Each row's current base is read from its text: "x"
 * means hex, "b" means binary, anything else is parsed as decimal. Context menus and Ctrl+C copy,
 * save or clear selected rows, and a column is hidden by setting its width to zero.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using RegisterWindowBuilder.Properties;
using Analog.FixInt;

namespace RegisterWindowBuilder
{
	/// <summary>
	/// The tree holds CaptureTreeNode entries in _model. A top-level entry may own child entries
	/// that carry only extra data lines, and the conversion and export code handles each top-level
	/// entry together with its children.
	/// </summary>
	public class CaptureWnd : UserControl
	{
		/// <summary>
		/// Connects the model to the tree and the row-colouring handler to the five data columns.
		/// It also builds the row context menu and sets the starting Format checks.
		/// </summary>
		public CaptureWnd()
		{
			this.InitializeComponent();
			this._model = new TreeModel();
			this.treeViewAdv1.Model = this._model;
			this.nodeTextBox1.DrawText += new EventHandler<DrawEventArgs>(this.nodeTextBox_DrawText);
			this.nodeTextBox4.DrawText += new EventHandler<DrawEventArgs>(this.nodeTextBox_DrawText);
			this.nodeTextBox5.DrawText += new EventHandler<DrawEventArgs>(this.nodeTextBox_DrawText);
			this.nodeTextBox6.DrawText += new EventHandler<DrawEventArgs>(this.nodeTextBox_DrawText);
			this.nodeTextBox8.DrawText += new EventHandler<DrawEventArgs>(this.nodeTextBox_DrawText);
			// The order matters: treeViewAdv1_MouseUp enables item 0 (Copy) and item 1 (Save) by
			// index, and item 2 is the separator before Clear.
			MenuItem menuItem = new MenuItem("Copy to clipboard", new EventHandler(this.copyData_Close));
			this._rClickMenu.MenuItems.Add(menuItem);
			menuItem = new MenuItem("Save to file...", new EventHandler(this.saveData_Close));
			this._rClickMenu.MenuItems.Add(menuItem);
			this._rClickMenu.MenuItems.Add(new MenuItem("-"));
			menuItem = new MenuItem("Clear", new EventHandler(this.clearData_Close));
			this._rClickMenu.MenuItems.Add(menuItem);
			// These checks (data HEX, address DEC) match the starting label texts and decide how
			// DisplayInfo and DisplayRegisterInfo format new rows. The identifier fields stay null
			// until a Format item is clicked.
			this.hEXToolStripMenuItem1.Checked = true;
			this.dECToolStripMenuItem.Checked = true;
		}

		/// <summary>
		/// Colours every cell by the entry read from the node's Tag: reads are purple, safe loads
		/// green, everything else blue. Selected rows get a light-gray background.
		/// </summary>
		private void nodeTextBox_DrawText(object sender, DrawEventArgs e)
		{
			CaptureTreeNode captureTreeNode = e.Node.Tag as CaptureTreeNode;
			if (captureTreeNode.IsRead)
			{
				e.TextColor = Color.Purple;
			}
			else if (captureTreeNode.IsSafeLoad)
			{
				e.TextColor = Color.Green;
			}
			else
			{
				e.TextColor = Color.Blue;
			}
			if (e.Node.IsSelected)
			{
				e.BackgroundBrush = Brushes.LightGray;
			}
		}

		/// <summary>
		/// Handles the header context menu. The item's Index is its position in _columnContextMenu,
		/// which treeViewAdv1_MouseUp builds in the same order as showHideColumn's cases. Checked
		/// mirrors whether the column is visible, so the negation asks to show a hidden column or
		/// hide a visible one.
		/// </summary>
		private void showHideColumns_Close(object o, EventArgs e)
		{
			MenuItem menuItem = o as MenuItem;
			if (menuItem == null)
			{
				return;
			}
			this.showHideColumn(menuItem.Index, !menuItem.Checked);
		}

		/// <summary>
		/// Index 0 to 4 selects the Mode, Parameter Name, Address, Data or Bytes column; any other
		/// value does nothing. A column is widened to a fixed width only when showing is asked and
		/// its width is zero. Every other call, including a show request for a visible column, sets
		/// the width to zero.
		/// </summary>
		private void showHideColumn(int ixColumn, bool bShow)
		{
			switch (ixColumn)
			{
			case 0:
				if (bShow && this.modeColumn.Width == 0)
				{
					this.modeColumn.Width = 115;
					return;
				}
				this.modeColumn.Width = 0;
				return;
			case 1:
				if (bShow && this.paramNameColumn.Width == 0)
				{
					this.paramNameColumn.Width = 95;
					return;
				}
				this.paramNameColumn.Width = 0;
				return;
			case 2:
				if (bShow && this.addressColumn.Width == 0)
				{
					this.addressColumn.Width = 50;
					return;
				}
				this.addressColumn.Width = 0;
				return;
			case 3:
				if (bShow && this.dataColumn.Width == 0)
				{
					this.dataColumn.Width = 165;
					return;
				}
				this.dataColumn.Width = 0;
				return;
			case 4:
				if (bShow && this.bytesColumn.Width == 0)
				{
					this.bytesColumn.Width = 40;
				}
				else
				{
					this.bytesColumn.Width = 0;
				}
				break;
			default:
				return;
			}
		}

		/// <summary>
		/// Rewrites the DataText of every top-level entry and its children into the base named by
		/// _Data_identifyer. The source base is judged from the parent's text only, and the
		/// children go through the same routine. Hex and binary targets take their width from
		/// ByteText parsed as a 16-bit integer. Text already in the target base, and a null target,
		/// are left as they are.
		/// </summary>
		private void data_conversion(object o, EventArgs e)
		{
			foreach (CaptureTreeNode captureTreeNode in this._model.Nodes)
			{
				switch (this._Data_identifyer)
				{
				// Example: decimal "258" with ByteText "2" becomes "0x01, 0x02". Binary "b
				// 00000001 00000010" also becomes "0x01, 0x02", through BinToHex, which needs no
				// byte count.
				case "HEX":
					if (captureTreeNode.DataText.Contains("x"))
					{
						break;
					}
					if (captureTreeNode.DataText.Contains("b"))
					{
						captureTreeNode.DataText = this.BinToHex(captureTreeNode.DataText);
						foreach (CaptureTreeNode childNode in captureTreeNode.Nodes)
						{
							childNode.DataText = this.BinToHex(childNode.DataText);
						}
					}
					else
					{
						captureTreeNode.DataText = this.DecimalToHex(Convert.ToInt64(captureTreeNode.DataText), Convert.ToInt16(captureTreeNode.ByteText));
						foreach (CaptureTreeNode childNode in captureTreeNode.Nodes)
						{
							childNode.DataText = this.DecimalToHex(Convert.ToInt64(childNode.DataText), Convert.ToInt16(childNode.ByteText));
						}
					}
					break;
				case "DEC":
					if (captureTreeNode.DataText.Contains("x"))
					{
						captureTreeNode.DataText = this.HexToDec(captureTreeNode.DataText, Convert.ToInt16(captureTreeNode.ByteText));
						foreach (CaptureTreeNode childNode in captureTreeNode.Nodes)
						{
							childNode.DataText = this.HexToDec(childNode.DataText, Convert.ToInt16(childNode.ByteText));
						}
					}
					else if (captureTreeNode.DataText.Contains("b"))
					{
						captureTreeNode.DataText = this.BinToDecimal(captureTreeNode.DataText).ToString();
						foreach (CaptureTreeNode childNode in captureTreeNode.Nodes)
						{
							childNode.DataText = this.BinToDecimal(childNode.DataText).ToString();
						}
					}
					break;
				// Example: "0x01, 0x02" with ByteText "2" becomes "b 00000001 00000010", and
				// decimal "5" with ByteText "1" becomes "b 00000101".
				case "BIN":
					if (captureTreeNode.DataText.Contains("x"))
					{
						captureTreeNode.DataText = this.HexToBin(captureTreeNode.DataText, Convert.ToInt16(captureTreeNode.ByteText));
						foreach (CaptureTreeNode childNode in captureTreeNode.Nodes)
						{
							childNode.DataText = this.HexToBin(childNode.DataText, Convert.ToInt16(childNode.ByteText));
						}
					}
					else if (!captureTreeNode.DataText.Contains("b"))
					{
						captureTreeNode.DataText = this.DecimalToBin(Convert.ToInt64(captureTreeNode.DataText), Convert.ToInt16(captureTreeNode.ByteText));
						foreach (CaptureTreeNode childNode in captureTreeNode.Nodes)
						{
							childNode.DataText = this.DecimalToBin(Convert.ToInt64(childNode.DataText), Convert.ToInt16(childNode.ByteText));
						}
					}
					break;
				}
			}
		}

		/// <summary>
		/// Same walk as data_conversion, but over ParamAddress and keyed by _Address_identifyer.
		/// The width comes from GetNumBytes on the address text itself instead of ByteText.
		/// Example: decimal "258" gives GetNumBytes 2, so the HEX target yields "0x01, 0x02".
		/// </summary>
		private void address_conversion(object o, EventArgs e)
		{
			foreach (CaptureTreeNode captureTreeNode in this._model.Nodes)
			{
				switch (this._Address_identifyer)
				{
				case "HEX":
					if (captureTreeNode.ParamAddress.Contains("x"))
					{
						break;
					}
					if (captureTreeNode.ParamAddress.Contains("b"))
					{
						captureTreeNode.ParamAddress = this.BinToHex(captureTreeNode.ParamAddress);
						foreach (CaptureTreeNode childNode in captureTreeNode.Nodes)
						{
							childNode.ParamAddress = this.BinToHex(childNode.ParamAddress);
						}
					}
					else
					{
						captureTreeNode.ParamAddress = this.DecimalToHex(Convert.ToInt64(captureTreeNode.ParamAddress), this.GetNumBytes(captureTreeNode.ParamAddress));
						foreach (CaptureTreeNode childNode in captureTreeNode.Nodes)
						{
							childNode.ParamAddress = this.DecimalToHex(Convert.ToInt64(childNode.ParamAddress), this.GetNumBytes(childNode.ParamAddress));
						}
					}
					break;
				case "DEC":
					if (captureTreeNode.ParamAddress.Contains("x"))
					{
						captureTreeNode.ParamAddress = this.HexToDec(captureTreeNode.ParamAddress, this.GetNumBytes(captureTreeNode.ParamAddress));
						foreach (CaptureTreeNode childNode in captureTreeNode.Nodes)
						{
							childNode.ParamAddress = this.HexToDec(childNode.ParamAddress, this.GetNumBytes(childNode.ParamAddress));
						}
					}
					else if (captureTreeNode.ParamAddress.Contains("b"))
					{
						captureTreeNode.ParamAddress = this.BinToDecimal(captureTreeNode.ParamAddress).ToString();
						foreach (CaptureTreeNode childNode in captureTreeNode.Nodes)
						{
							childNode.ParamAddress = this.BinToDecimal(childNode.ParamAddress).ToString();
						}
					}
					break;
				case "BIN":
					if (captureTreeNode.ParamAddress.Contains("x"))
					{
						captureTreeNode.ParamAddress = this.HexToBin(captureTreeNode.ParamAddress, this.GetNumBytes(captureTreeNode.ParamAddress));
						foreach (CaptureTreeNode childNode in captureTreeNode.Nodes)
						{
							childNode.ParamAddress = this.HexToBin(childNode.ParamAddress, this.GetNumBytes(childNode.ParamAddress));
						}
					}
					else if (!captureTreeNode.ParamAddress.Contains("b"))
					{
						captureTreeNode.ParamAddress = this.DecimalToBin(Convert.ToInt64(captureTreeNode.ParamAddress), this.GetNumBytes(captureTreeNode.ParamAddress));
						foreach (CaptureTreeNode childNode in captureTreeNode.Nodes)
						{
							childNode.ParamAddress = this.DecimalToBin(Convert.ToInt64(childNode.ParamAddress), this.GetNumBytes(childNode.ParamAddress));
						}
					}
					break;
				}
			}
		}

		/// <summary>
		/// Strips the leading "b", any "0x", tabs, newlines and spaces, then sums the characters
		/// right to left with place values 1, 2, 4 and so on. Example: "b 00000001 00000010"
		/// becomes "0000000100000010" and returns 256 + 2 = 258. A string that is empty after
		/// stripping returns 0. Each character is parsed as a decimal digit, so a non-digit throws.
		/// </summary>
		public long BinToDecimal(string binaryNumber)
		{
			long placeValue = 1L;
			long result = 0L;
			char[] trimChars = new char[]
			{
				'b',
				' '
			};
			binaryNumber = binaryNumber.TrimStart(trimChars);
			binaryNumber = binaryNumber.TrimEnd(new char[]
			{
				' '
			});
			binaryNumber = binaryNumber.Replace("0x", "");
			binaryNumber = binaryNumber.Replace("\t", "");
			binaryNumber = binaryNumber.Replace("\n", "");
			binaryNumber = binaryNumber.Replace(" ", "");
			for (int i = binaryNumber.Length - 1; i >= 0; i--)
			{
				long digit = Convert.ToInt64(binaryNumber[i].ToString());
				result += digit * placeValue;
				placeValue *= 2L;
			}
			return result;
		}

		/// <summary>
		/// Splits on spaces and turns each non-empty group of binary digits into one "0xNN" value.
		/// A comma is written only before groups at index 2 or later, which relies on index 0
		/// holding the "b" marker that FormatIntoEight writes. Example: "b 00000001 00000010" gives
		/// "0x01, 0x02".
		/// </summary>
		public string BinToHex(string binaryNumber)
		{
			string[] pieces = binaryNumber.Split(new char[]
			{
				' '
			});
			string hex = "";
			for (int i = 0; i < pieces.Length; i++)
			{
				string piece = pieces[i];
				piece = piece.Replace("b", "");
				piece = piece.Replace(" ", "");
				if (piece.Length != 0)
				{
					if (i > 1)
					{
						hex += ", ";
					}
					long byteValue = Convert.ToInt64(piece, 2);
					piece = string.Format("0x{0:X2}", byteValue);
					hex += piece;
				}
			}
			return hex;
		}

		/// <summary>
		/// Joins the first numBytes comma-separated pieces, stripped of "0x" and whitespace, into
		/// one hex number and returns it in decimal. Example: "0x01, 0x02" with numBytes 2 gives
		/// "0102", which is "258". The text must hold at least numBytes pieces, or indexing past
		/// the split array throws.
		/// </summary>
		public string HexToDec(string HEX, int numBytes)
		{
			string[] pieces = HEX.Split(new char[]
			{
				','
			});
			string digits = "";
			for (int i = 0; i < numBytes; i++)
			{
				string piece = pieces[i];
				piece = piece.Replace("0x", "");
				piece = piece.Replace("\t", "");
				piece = piece.Replace("\n", "");
				piece = piece.Replace(" ", "");
				if (piece.Length != 0)
				{
					digits += piece;
				}
			}
			long value = long.Parse(digits, NumberStyles.HexNumber);
			return value.ToString();
		}

		/// <summary>
		/// Joins the first numBytes pieces like HexToDec, but a single piece such as "0x0102" is
		/// taken whole. The value is written in base 2, left-padded with zeros to numBytes*8 bits,
		/// and grouped by FormatIntoEight. Example: "0x01, 0x02" with numBytes 2 gives 258, then
		/// "100000010", then "0000000100000010", and finally "b 00000001 00000010".
		/// </summary>
		public string HexToBin(string Hex, int numBytes)
		{
			string[] pieces = Hex.Split(new char[]
			{
				','
			});
			string digits = "";
			if (pieces.Length > 1)
			{
				for (int i = 0; i < numBytes; i++)
				{
					string piece = pieces[i];
					piece = piece.Replace("0x", "");
					piece = piece.Replace("\t", "");
					piece = piece.Replace("\n", "");
					piece = piece.Replace(" ", "");
					if (piece.Length != 0)
					{
						digits += piece;
					}
				}
			}
			else
			{
				digits = pieces[0];
				digits = digits.Replace("0x", "");
				digits = digits.Replace("\t", "");
				digits = digits.Replace("\n", "");
				digits = digits.Replace(" ", "");
			}
			long value = Convert.ToInt64(digits, 16);
			digits = Convert.ToString(value, 2);
			digits = digits.PadLeft(numBytes * 8, '0');
			digits = digits.Insert(0, "b ");
			return this.FormatIntoEight(digits);
		}

		/// <summary>
		/// Writes the value with "X2", left-pads the digits with zeros to numBytes*2, and emits
		/// numBytes pairs as "0xNN" separated by ", ". Example: 258 with numBytes 2 gives "102",
		/// padded to "0102", then "0x01, 0x02". Padding never shortens the string, and pairs are
		/// taken from its left end.
		/// </summary>
		public string DecimalToHex(long DecimalNumber, int numBytes)
		{
			string hex = string.Format("0x{0:X2}", DecimalNumber);
			int digitCount = numBytes * 2;
			string digits = hex.Replace("0x", "");
			digits = digits.Replace("\t", "");
			digits = digits.Replace("\n", "");
			digits = digits.Replace(" ", "");
			digits = digits.PadLeft(digitCount, '0');
			int byteCount = digitCount / 2;
			string result = "";
			for (int i = 0; i < byteCount; i++)
			{
				if (i + 1 == byteCount)
				{
					result += "0x";
					result += digits.Substring(2 * i, 2);
				}
				else
				{
					result += "0x";
					result = result + digits.Substring(2 * i, 2) + ", ";
				}
			}
			return result;
		}

		/// <summary>
		/// Collects bits least significant first and pads them with zeros on the right, to at least
		/// eight and then to numBytes*8. It then appends " b" and reverses the whole string, so the
		/// bits read most significant first behind a "b " prefix. Example: 5 with numBytes 1 gives
		/// "101", padded to "10100000", reversed to "b 00000101". Zero or a negative value skips
		/// the loop and yields all-zero bits.
		/// </summary>
		public string DecimalToBin(long DecimalNumber, int numBytes)
		{
			string bits = "";
			int nextBit = 1;
			while (DecimalNumber > 0L)
			{
				long bit = DecimalNumber % 2L;
				bits += bit;
				DecimalNumber /= 2L;
				// nextBit ends one past the number of bits produced, so the next loop adds 9 -
				// nextBit zeros and fills short values up to one byte.
				nextBit++;
			}
			if (nextBit <= 8)
			{
				for (int bit = 8; bit >= nextBit; bit--)
				{
					bits += "0";
				}
			}
			int count = numBytes * 8;
			bits = bits.PadRight(count, '0');
			bits += " ";
			bits += "b";
			char[] chars = bits.ToCharArray();
			Array.Reverse(chars);
			bits = new string(chars);
			return this.FormatIntoEight(bits);
		}

		/// <summary>
		/// Removes every "b", tab, newline and space, then writes the bits as "b " followed by
		/// space-separated groups of eight. The group count is the length divided by eight, so
		/// trailing bits that do not fill a group are dropped. Input shorter than eight bits
		/// returns an empty string.
		/// </summary>
		public string FormatIntoEight(string value)
		{
			value = value.Replace("b", "");
			value = value.Replace("\t", "");
			value = value.Replace("\n", "");
			value = value.Replace(" ", "");
			// All spaces are already removed at this point, so groups[0] is the whole bit string.
			string[] groups = value.Split(new char[]
			{
				' '
			});
			string result = "";
			int length = groups[0].Length;
			int byteCount = length / 8;
			for (int i = 0; i < byteCount; i++)
			{
				if (i == 0)
				{
					result += "b ";
					result += value.Substring(i, 8);
				}
				else
				{
					result += " ";
					result += value.Substring(8 * i, 8);
				}
			}
			return result;
		}

		/// <summary>
		/// Returns how many bytes the value needs, judged from its text. Binary text counts its
		/// digits as written, leading zeros included. Hex and decimal text are first converted to
		/// the shortest base-2 string. The bit count is divided by eight and rounded up. Examples:
		/// "258" is nine bits and gives 2, "255" gives 1, and "0" gives 1.
		/// </summary>
		public int GetNumBytes(string value)
		{
			if (value.Contains("b"))
			{
				value = value.Replace("b", "");
				value = value.Replace("\t", "");
				value = value.Replace("\n", "");
				value = value.Replace(" ", "");
			}
			else if (value.Contains("x"))
			{
				string[] pieces = value.Split(new char[]
				{
					','
				});
				string digits = "";
				for (int i = 0; i < pieces.Length; i++)
				{
					string piece = pieces[i];
					piece = piece.Replace("0x", "");
					piece = piece.Replace("\t", "");
					piece = piece.Replace("\n", "");
					piece = piece.Replace(" ", "");
					if (piece.Length != 0)
					{
						digits += piece;
					}
				}
				long hexValue = Convert.ToInt64(digits, 16);
				value = Convert.ToString(hexValue, 2);
			}
			else
			{
				long decimalValue = Convert.ToInt64(value, 10);
				value = Convert.ToString(decimalValue, 2);
			}
			int length = value.Length;
			// length / 8 is integer division, so Math.Round gets a whole number and leaves it
			// unchanged; the remainder test below does the rounding up.
			int byteCount = (int)Math.Round((double)(length / 8), MidpointRounding.ToEven);
			if (length % 8 != 0)
			{
				byteCount++;
			}
			return byteCount;
		}

		/// <summary>
		/// Context-menu Clear goes through clear(), so CaptureWndCleared is raised.
		/// </summary>
		private void clearData_Close(object o, EventArgs e)
		{
			this.clear();
		}

		/// <summary>
		/// The Copy menu item is disabled without a selection, but Ctrl+C in treeViewAdv1_KeyDown
		/// still reaches this handler.
		/// </summary>
		private void copyData_Close(object o, EventArgs e)
		{
			StringBuilder captureWndText = this.getCaptureWndText();
			Clipboard.SetDataObject(captureWndText.ToString());
		}

		/// <summary>
		/// Asks for a file name, builds the same text as the clipboard copy, and writes it with
		/// FileMode.Create, which replaces an existing file. ASCII encoding turns any non-ASCII
		/// character into '?'. A cancelled dialog or an empty name writes nothing. Any exception is
		/// swallowed without a message, and the finally block closes the writer and then the
		/// stream.
		/// </summary>
		private void saveData_Close(object o, EventArgs e)
		{
			FileStream fileStream = null;
			StreamWriter streamWriter = null;
			try
			{
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.AddExtension = true;
				saveFileDialog.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
				if (saveFileDialog.ShowDialog() != DialogResult.OK || saveFileDialog.FileName == "")
				{
					return;
				}
				StringBuilder captureWndText = this.getCaptureWndText();
				fileStream = File.Open(saveFileDialog.FileName, FileMode.Create, FileAccess.Write);
				streamWriter = new StreamWriter(fileStream, Encoding.ASCII);
				streamWriter.Write(captureWndText.ToString());
			}
			catch (Exception)
			{
			}
			finally
			{
				if (streamWriter != null)
				{
					streamWriter.Close();
				}
				if (fileStream != null)
				{
					fileStream.Close();
				}
			}
		}

		/// <summary>
		/// A selected node deeper than level 1 is replaced by its parent, so a child line exports
		/// its whole entry. Selecting both an entry and its child writes the entry twice. Each
		/// entry gives its mode line, then the name, address, byte count and data when each is
		/// non-empty, then every child's non-empty data and a "\n\r\n\r" separator.
		/// </summary>
		private StringBuilder getCaptureWndText()
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (TreeNodeAdv treeNodeAdv in this.treeViewAdv1.SelectedNodes)
			{
				CaptureTreeNode captureTreeNode = treeNodeAdv.Tag as CaptureTreeNode;
				if (treeNodeAdv.Level > 1)
				{
					captureTreeNode = (treeNodeAdv.Parent.Tag as CaptureTreeNode);
				}
				if (captureTreeNode != null)
				{
					stringBuilder.Append(string.Format("{0}\r\n", captureTreeNode.ModeText));
					if (captureTreeNode.ParamName.Length > 0)
					{
						stringBuilder.Append(string.Format("Param Name:  {0}\r\n", captureTreeNode.ParamName));
					}
					if (captureTreeNode.ParamAddress.Length > 0)
					{
						stringBuilder.Append(string.Format("Param Address:  {0}\r\n", captureTreeNode.ParamAddress));
					}
					if (captureTreeNode.ByteText.Length > 0)
					{
						stringBuilder.Append(string.Format("Bytes:  {0}\r\n", captureTreeNode.ByteText));
					}
					if (captureTreeNode.DataText.Length > 0)
					{
						stringBuilder.Append(string.Format("Param Data:\r\n{0}\r\n", captureTreeNode.DataText));
					}
					foreach (CaptureTreeNode captureTreeNode2 in captureTreeNode.Nodes)
					{
						if (captureTreeNode2.DataText.Length > 0)
						{
							stringBuilder.Append(string.Format("{0}\r\n", captureTreeNode2.DataText));
						}
					}
					stringBuilder.Append("\n\r\n\r");
				}
			}
			return stringBuilder;
		}

		/// <summary>
		/// Appends one "Register Read" row per register in info. info must be a RegisterGroup; any
		/// other object makes the as-cast null and the foreach throw. DataString is grouped into
		/// bits by FormatIntoEight and shown in the base checked under Data. The address uses the
		/// base checked under Address, with its width from GetNumBytes. DEC wins over HEX and HEX
		/// over BIN, and with nothing checked the text stays empty.
		/// </summary>
		public void DisplayInfo(object info)
		{
			foreach (Register register in (info as RegisterGroup))
			{
				string[] Pname = new string[2];
				string data = "";
				if (this.dECToolStripMenuItem1.Checked)
				{
					data = this.FormatIntoEight(register.DataString);
					data = this.BinToDecimal(data).ToString();
				}
				else if (this.hEXToolStripMenuItem1.Checked)
				{
					data = this.FormatIntoEight(register.DataString);
					data = this.BinToHex(data);
				}
				else if (this.bINToolStripMenuItem1.Checked)
				{
					data = register.DataString;
					data = this.FormatIntoEight(data);
				}
				string address = string.Empty;
				if (this.dECToolStripMenuItem.Checked)
				{
					address = register.Address.ToString();
				}
				else if (this.hEXToolStripMenuItem.Checked)
				{
					address = this.DecimalToHex(register.Address, this.GetNumBytes(register.Address.ToString()));
				}
				else if (this.bINToolStripMenuItem.Checked)
				{
					address = this.DecimalToBin(register.Address, this.GetNumBytes(register.Address.ToString()));
				}
				Pname[0] = "Register Read";
				Pname[1] = register.Name;
				int bytesCount = register.BytesCount;
				this.node = new CaptureTreeNode(Pname[0], Pname[1], address, data, bytesCount.ToString());
				// Marking the row as a read makes nodeTextBox_DrawText draw it purple.
				this.node.Type = CaptureText.CaptureType.Read;
				this.node.IsRead = true;
				this._model.Nodes.Add(this.node);
			}
		}

		/// <summary>
		/// Single-register version of DisplayInfo, labelled "Register Write", with the same format
		/// selection. Type, IsRead and IsSafeLoad are left as the CaptureTreeNode constructor sets
		/// them, and the row colour follows from those.
		/// </summary>
		public void DisplayRegisterInfo(Register reg_info)
		{
			string data = "";
			string address = string.Empty;
			if (this.dECToolStripMenuItem1.Checked)
			{
				data = this.FormatIntoEight(reg_info.DataString);
				data = this.BinToDecimal(data).ToString();
			}
			else if (this.hEXToolStripMenuItem1.Checked)
			{
				data = this.FormatIntoEight(reg_info.DataString);
				data = this.BinToHex(data);
			}
			else if (this.bINToolStripMenuItem1.Checked)
			{
				data = reg_info.DataString;
				data = this.FormatIntoEight(data);
			}
			if (this.dECToolStripMenuItem.Checked)
			{
				address = reg_info.Address.ToString();
			}
			else if (this.hEXToolStripMenuItem.Checked)
			{
				address = this.DecimalToHex(reg_info.Address, this.GetNumBytes(reg_info.Address.ToString()));
			}
			else if (this.bINToolStripMenuItem.Checked)
			{
				address = this.DecimalToBin(reg_info.Address, this.GetNumBytes(reg_info.Address.ToString()));
			}
			string Pname = "Register Write";
			string name = reg_info.Name;
			int bytesCount = reg_info.BytesCount;
			this.node = new CaptureTreeNode(Pname, name, address, data, bytesCount.ToString());
			this._model.Nodes.Add(this.node);
		}

		/// <summary>
		/// Appends one captured transaction. A call from another thread is sent to the UI thread
		/// through Invoke with the same delegate, and the caller waits for it. Multi-line paramData
		/// and paramValue keep only their first line on captureText, which is changed in place
		/// through the ref; the later lines become child rows.
		/// </summary>
		public void AddText(ref CaptureText captureText)
		{
			if (base.InvokeRequired)
			{
				CaptureWnd.AddTextDelegate method = new CaptureWnd.AddTextDelegate(this.AddText);
				object[] args = new object[]
				{
					captureText
				};
				base.Invoke(method, args);
				return;
			}
			try
			{
				this.treeViewAdv1.BeginUpdate();
				string[] dataLines = new string[0];
				// Example: paramData "0x01,\n0x02," leaves "0x01" on the entry and "0x02" on one
				// child once the trailing commas are trimmed.
				if (captureText.paramData.Contains("\n"))
				{
					dataLines = captureText.paramData.Split(new char[]
					{
						'\n'
					});
					if (dataLines.Length > 0)
					{
						captureText.paramData = dataLines[0];
					}
				}
				string[] valueLines = new string[0];
				if (captureText.paramValue.Contains("\n"))
				{
					valueLines = captureText.paramValue.Split(new char[]
					{
						'\n'
					});
					if (valueLines.Length > 0)
					{
						captureText.paramValue = valueLines[0];
					}
				}
				// Rewrites the comma-separated hex bytes of the first line as binary: a "b"
				// marker, then each byte as eight bits followed by two spaces. Example: "0x01,
				// 0xFF" becomes "b00000001  11111111  ". Child lines keep their original text.
				if (this._bBinaryDataDisplay)
				{
					string[] bytes = captureText.paramData.Split(new char[]
					{
						','
					});
					captureText.paramData = "b";
					for (int i = 0; i < bytes.Length; i++)
					{
						string piece = bytes[i];
						piece = piece.Replace("0x", "");
						piece = piece.Replace("\t", "");
						piece = piece.Replace("\n", "");
						piece = piece.Replace(" ", "");
						if (piece.Length != 0)
						{
							int value = Convert.ToInt32(piece, 16);
							piece = Convert.ToString(value, 2);
							piece = piece.PadLeft(8, '0') + "  ";
							captureText.paramData += piece;
						}
					}
				}
				// The address text must be a decimal integer here; 258 becomes "0x0102".
				if (this._bHexAddressDisplay)
				{
					int address = Convert.ToInt32(captureText.paramAddress);
					captureText.paramAddress = string.Format("0x{0:X4}", address);
				}
				// The trim removes trailing newlines, tabs and commas but keeps spaces, such as
				// those after the last binary group.
				string data = captureText.paramData.TrimEnd(new char[]
				{
					'\n',
					'\t',
					','
				});
				string valueText = captureText.paramValue.TrimEnd(new char[]
				{
					'\n',
					'\t',
					','
				});
				this.node = new CaptureTreeNode(captureText.mode, captureText.paramName, captureText.paramAddress, data, captureText.numBytes);
				this.node.Type = captureText.type;
				this.node.IsRead = captureText.type == CaptureText.CaptureType.Read;
				this.node.IsSafeLoad = captureText.type == CaptureText.CaptureType.SafeLoad;
				// this.node holds the new entry, so the child rows below attach to it and
				// EnsureVisible can scroll to it.
				this._model.Nodes.Add(this.node);
				List<string> extraData = new List<string>();
				for (int j = 1; j < dataLines.Length; j++)
				{
					data = dataLines[j].TrimEnd(new char[]
					{
						'\n',
						'\t',
						','
					});
					if (data.Length != 0)
					{
						extraData.Add(data);
					}
				}
				List<string> extraValues = new List<string>();
				for (int k = 1; k < valueLines.Length; k++)
				{
					valueText = valueLines[k].TrimEnd(new char[]
					{
						'\n',
						'\t',
						','
					});
					if (valueText.Length != 0)
					{
						extraValues.Add(valueText);
					}
				}
				// One child is added per index, up to the longer of the two lists. A child can
				// therefore have empty data when there are more value lines than data lines.
				int lineCount = Math.Max(extraData.Count, extraValues.Count);
				for (int l = 0; l < lineCount; l++)
				{
					data = "";
					valueText = "";
					if (extraData.Count > l)
					{
						data = extraData[l];
					}
					if (extraValues.Count > l)
					{
						valueText = extraValues[l];
					}
					this.node.Nodes.Add(new CaptureTreeNode("", "", "", data, ""));
				}
				// EndUpdate pairs with the BeginUpdate above. The catch calls it too, so a failing
				// conversion does not leave the tree frozen. The exception is dropped, and rows
				// added before the failure stay.
				this.treeViewAdv1.EndUpdate();
				this.treeViewAdv1.EnsureVisible(this.treeViewAdv1.FindNodeByTag(this.node));
			}
			catch
			{
				this.treeViewAdv1.EndUpdate();
			}
		}

		/// <summary>
		/// Disposes components only when the designer created it, then lets the base class release
		/// the control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout: a toolbar with the sequence-window button, the Clear button and the
		/// Format menu, above a multi-select tree with six columns. The Format menu has Address and
		/// Data submenus, each with HEX, DEC and BIN items set to CheckOnClick. Each NodeTextBox
		/// binds its column to a CaptureTreeNode property through DataPropertyName: Text, ModeText,
		/// ParamName, ParamAddress, DataText and ByteText. Users may reorder columns;
		/// showHideColumn addresses the column fields directly, so its indices are unaffected.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(CaptureWnd));
			this.panel1 = new Panel();
			this.AddressLbl = new Label();
			this.DataLbl = new Label();
			this.panel2 = new Panel();
			this.treeViewAdv1 = new TreeViewAdv();
			this.plusMinusColumn = new TreeColumn();
			this.modeColumn = new TreeColumn();
			this.paramNameColumn = new TreeColumn();
			this.addressColumn = new TreeColumn();
			this.dataColumn = new TreeColumn();
			this.bytesColumn = new TreeColumn();
			this.nodeTextBox0 = new NodeTextBox();
			this.nodeTextBox1 = new NodeTextBox();
			this.nodeTextBox4 = new NodeTextBox();
			this.nodeTextBox5 = new NodeTextBox();
			this.nodeTextBox6 = new NodeTextBox();
			this.nodeTextBox8 = new NodeTextBox();
			this.CaptureWndtoolStrip = new ToolStrip();
			this.toolStripButton1 = new ToolStripButton();
			this.ClearBtn = new ToolStripButton();
			this.toolStripSeparator2 = new ToolStripSeparator();
			this.FormatTool = new ToolStripDropDownButton();
			this.addressToolStripMenuItem = new ToolStripMenuItem();
			this.hEXToolStripMenuItem = new ToolStripMenuItem();
			this.dECToolStripMenuItem = new ToolStripMenuItem();
			this.bINToolStripMenuItem = new ToolStripMenuItem();
			this.dataToolStripMenuItem1 = new ToolStripMenuItem();
			this.hEXToolStripMenuItem1 = new ToolStripMenuItem();
			this.dECToolStripMenuItem1 = new ToolStripMenuItem();
			this.bINToolStripMenuItem1 = new ToolStripMenuItem();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this.ClearButton = new ToolStripButton();
			this.toolStripSeparator3 = new ToolStripSeparator();
			this.toolStripDropDownButton1 = new ToolStripDropDownButton();
			this.modeToolStripMenuItem = new ToolStripMenuItem();
			this.timeToolStripMenuItem = new ToolStripMenuItem();
			this.cellNameToolStripMenuItem = new ToolStripMenuItem();
			this.parameterNameToolStripMenuItem = new ToolStripMenuItem();
			this.parameterAddressToolStripMenuItem = new ToolStripMenuItem();
			this.valueToolStripMenuItem = new ToolStripMenuItem();
			this.dataToolStripMenuItem = new ToolStripMenuItem();
			this.bytesToolStripMenuItem = new ToolStripMenuItem();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.CaptureWndtoolStrip.SuspendLayout();
			base.SuspendLayout();
			this.panel1.Controls.Add(this.AddressLbl);
			this.panel1.Controls.Add(this.DataLbl);
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Controls.Add(this.CaptureWndtoolStrip);
			this.panel1.Dock = DockStyle.Fill;
			this.panel1.Location = new Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(714, 398);
			this.panel1.TabIndex = 1;
			this.AddressLbl.AutoSize = true;
			this.AddressLbl.Location = new Point(180, 6);
			this.AddressLbl.Name = "AddressLbl";
			this.AddressLbl.Size = new Size(73, 13);
			this.AddressLbl.TabIndex = 6;
			this.AddressLbl.Text = "Address: DEC";
			this.DataLbl.AutoSize = true;
			this.DataLbl.Location = new Point(104, 6);
			this.DataLbl.Name = "DataLbl";
			this.DataLbl.Size = new Size(58, 13);
			this.DataLbl.TabIndex = 5;
			this.DataLbl.Text = "Data: HEX";
			this.panel2.BackColor = Color.Transparent;
			this.panel2.Controls.Add(this.treeViewAdv1);
			this.panel2.Dock = DockStyle.Fill;
			this.panel2.Location = new Point(0, 25);
			this.panel2.Name = "panel2";
			this.panel2.Size = new Size(714, 373);
			this.panel2.TabIndex = 2;
			this.treeViewAdv1.AllowColumnReorder = true;
			this.treeViewAdv1.BackColor = Color.White;
			this.treeViewAdv1.Columns.Add(this.plusMinusColumn);
			this.treeViewAdv1.Columns.Add(this.modeColumn);
			this.treeViewAdv1.Columns.Add(this.paramNameColumn);
			this.treeViewAdv1.Columns.Add(this.addressColumn);
			this.treeViewAdv1.Columns.Add(this.dataColumn);
			this.treeViewAdv1.Columns.Add(this.bytesColumn);
			this.treeViewAdv1.DefaultToolTipProvider = null;
			this.treeViewAdv1.Dock = DockStyle.Fill;
			this.treeViewAdv1.DragDropMarkColor = Color.Black;
			this.treeViewAdv1.DragDropMarkWidth = 0f;
			this.treeViewAdv1.ForeColor = Color.Black;
			this.treeViewAdv1.GridLineStyle = GridLineStyle.HorizontalAndVertical;
			this.treeViewAdv1.HighlightDropPosition = false;
			this.treeViewAdv1.Indent = 4;
			this.treeViewAdv1.LineColor = Color.SlateGray;
			this.treeViewAdv1.Location = new Point(0, 0);
			this.treeViewAdv1.Model = null;
			this.treeViewAdv1.Name = "treeViewAdv1";
			this.treeViewAdv1.NodeControls.Add(this.nodeTextBox0);
			this.treeViewAdv1.NodeControls.Add(this.nodeTextBox1);
			this.treeViewAdv1.NodeControls.Add(this.nodeTextBox4);
			this.treeViewAdv1.NodeControls.Add(this.nodeTextBox5);
			this.treeViewAdv1.NodeControls.Add(this.nodeTextBox6);
			this.treeViewAdv1.NodeControls.Add(this.nodeTextBox8);
			this.treeViewAdv1.SelectedNode = null;
			this.treeViewAdv1.SelectionMode = TreeSelectionMode.Multi;
			this.treeViewAdv1.ShowLines = false;
			this.treeViewAdv1.ShowNodeToolTips = true;
			this.treeViewAdv1.Size = new Size(714, 373);
			this.treeViewAdv1.TabIndex = 2;
			this.treeViewAdv1.Text = "treeViewAdv1";
			this.treeViewAdv1.UseColumns = true;
			this.treeViewAdv1.ItemDrag += new ItemDragEventHandler(this.treeViewAdv1_ItemDrag);
			this.treeViewAdv1.KeyDown += new KeyEventHandler(this.treeViewAdv1_KeyDown);
			this.treeViewAdv1.MouseUp += new MouseEventHandler(this.treeViewAdv1_MouseUp);
			this.plusMinusColumn.AllowReorder = false;
			this.plusMinusColumn.Header = "";
			this.plusMinusColumn.MaxColumnWidth = 18;
			this.plusMinusColumn.MinColumnWidth = 18;
			this.plusMinusColumn.SortOrder = SortOrder.None;
			this.plusMinusColumn.TooltipText = null;
			this.plusMinusColumn.Width = 18;
			this.modeColumn.AllowReorder = true;
			this.modeColumn.Header = "Mode";
			this.modeColumn.SortOrder = SortOrder.None;
			this.modeColumn.TooltipText = null;
			this.modeColumn.Width = 120;
			this.paramNameColumn.AllowReorder = true;
			this.paramNameColumn.Header = "Parameter Name";
			this.paramNameColumn.SortOrder = SortOrder.None;
			this.paramNameColumn.TooltipText = null;
			this.paramNameColumn.Width = 120;
			this.addressColumn.AllowReorder = true;
			this.addressColumn.Header = "Address";
			this.addressColumn.SortOrder = SortOrder.None;
			this.addressColumn.TooltipText = null;
			this.addressColumn.Width = 60;
			this.dataColumn.AllowReorder = true;
			this.dataColumn.Header = "Data";
			this.dataColumn.SortOrder = SortOrder.None;
			this.dataColumn.TooltipText = null;
			this.dataColumn.Width = 100;
			this.bytesColumn.AllowReorder = true;
			this.bytesColumn.Header = "Bytes";
			this.bytesColumn.SortOrder = SortOrder.None;
			this.bytesColumn.TooltipText = null;
			this.bytesColumn.Width = 40;
			this.nodeTextBox0.DataPropertyName = "Text";
			this.nodeTextBox0.EditEnabled = false;
			this.nodeTextBox0.IncrementalSearchEnabled = true;
			this.nodeTextBox0.LeftMargin = 0;
			this.nodeTextBox0.ParentColumn = this.plusMinusColumn;
			this.nodeTextBox1.DataPropertyName = "ModeText";
			this.nodeTextBox1.EditEnabled = false;
			this.nodeTextBox1.IncrementalSearchEnabled = true;
			this.nodeTextBox1.LeftMargin = 3;
			this.nodeTextBox1.ParentColumn = this.modeColumn;
			this.nodeTextBox1.Trimming = StringTrimming.EllipsisCharacter;
			this.nodeTextBox4.DataPropertyName = "ParamName";
			this.nodeTextBox4.EditEnabled = false;
			this.nodeTextBox4.IncrementalSearchEnabled = true;
			this.nodeTextBox4.LeftMargin = 3;
			this.nodeTextBox4.ParentColumn = this.paramNameColumn;
			this.nodeTextBox4.Trimming = StringTrimming.EllipsisCharacter;
			this.nodeTextBox5.DataPropertyName = "ParamAddress";
			this.nodeTextBox5.EditEnabled = false;
			this.nodeTextBox5.IncrementalSearchEnabled = true;
			this.nodeTextBox5.LeftMargin = 3;
			this.nodeTextBox5.ParentColumn = this.addressColumn;
			this.nodeTextBox5.Trimming = StringTrimming.EllipsisCharacter;
			this.nodeTextBox6.DataPropertyName = "DataText";
			this.nodeTextBox6.EditEnabled = false;
			this.nodeTextBox6.IncrementalSearchEnabled = true;
			this.nodeTextBox6.LeftMargin = 3;
			this.nodeTextBox6.ParentColumn = this.dataColumn;
			this.nodeTextBox6.Trimming = StringTrimming.EllipsisCharacter;
			this.nodeTextBox8.DataPropertyName = "ByteText";
			this.nodeTextBox8.EditEnabled = false;
			this.nodeTextBox8.IncrementalSearchEnabled = true;
			this.nodeTextBox8.LeftMargin = 3;
			this.nodeTextBox8.ParentColumn = this.bytesColumn;
			this.nodeTextBox8.Trimming = StringTrimming.EllipsisCharacter;
			this.CaptureWndtoolStrip.GripStyle = ToolStripGripStyle.Hidden;
			this.CaptureWndtoolStrip.Items.AddRange(new ToolStripItem[]
			{
				this.toolStripButton1,
				this.ClearBtn,
				this.toolStripSeparator2,
				this.FormatTool
			});
			this.CaptureWndtoolStrip.Location = new Point(0, 0);
			this.CaptureWndtoolStrip.Name = "CaptureWndtoolStrip";
			this.CaptureWndtoolStrip.RenderMode = ToolStripRenderMode.System;
			this.CaptureWndtoolStrip.Size = new Size(714, 25);
			this.CaptureWndtoolStrip.TabIndex = 1;
			this.CaptureWndtoolStrip.TabStop = true;
			this.CaptureWndtoolStrip.Text = "toolStrip1";
			this.toolStripButton1.Alignment = ToolStripItemAlignment.Right;
			this.toolStripButton1.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.toolStripButton1.Image = Resources.left;
			this.toolStripButton1.ImageTransparentColor = Color.Magenta;
			this.toolStripButton1.Name = "toolStripButton1";
			this.toolStripButton1.Size = new Size(23, 22);
			this.toolStripButton1.Text = "Display Sequence Window";
			this.toolStripButton1.Click += new EventHandler(this.toolStripButton1_Click);
			this.ClearBtn.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.ClearBtn.Image = (Image)componentResourceManager.GetObject("ClearBtn.Image");
			this.ClearBtn.ImageTransparentColor = Color.Magenta;
			this.ClearBtn.Name = "ClearBtn";
			this.ClearBtn.Size = new Size(23, 22);
			this.ClearBtn.Text = "toolStripButton1";
			this.ClearBtn.Click += new EventHandler(this.ClearBtn_Click);
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new Size(6, 25);
			this.FormatTool.DisplayStyle = ToolStripItemDisplayStyle.Text;
			this.FormatTool.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.addressToolStripMenuItem,
				this.dataToolStripMenuItem1
			});
			this.FormatTool.Image = (Image)componentResourceManager.GetObject("FormatTool.Image");
			this.FormatTool.ImageTransparentColor = Color.Magenta;
			this.FormatTool.Name = "FormatTool";
			this.FormatTool.Size = new Size(58, 22);
			this.FormatTool.Text = "Format";
			this.addressToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.hEXToolStripMenuItem,
				this.dECToolStripMenuItem,
				this.bINToolStripMenuItem
			});
			this.addressToolStripMenuItem.Name = "addressToolStripMenuItem";
			this.addressToolStripMenuItem.Size = new Size(152, 22);
			this.addressToolStripMenuItem.Text = "Address";
			this.hEXToolStripMenuItem.CheckOnClick = true;
			this.hEXToolStripMenuItem.Name = "hEXToolStripMenuItem";
			this.hEXToolStripMenuItem.Size = new Size(96, 22);
			this.hEXToolStripMenuItem.Text = "HEX";
			this.hEXToolStripMenuItem.Click += new EventHandler(this.hEXToolStripMenuItem_Click);
			this.dECToolStripMenuItem.CheckOnClick = true;
			this.dECToolStripMenuItem.Name = "dECToolStripMenuItem";
			this.dECToolStripMenuItem.Size = new Size(96, 22);
			this.dECToolStripMenuItem.Text = "DEC";
			this.dECToolStripMenuItem.Click += new EventHandler(this.dECToolStripMenuItem_Click);
			this.bINToolStripMenuItem.CheckOnClick = true;
			this.bINToolStripMenuItem.Name = "bINToolStripMenuItem";
			this.bINToolStripMenuItem.Size = new Size(96, 22);
			this.bINToolStripMenuItem.Text = "BIN";
			this.bINToolStripMenuItem.Click += new EventHandler(this.bINToolStripMenuItem_Click);
			this.dataToolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.hEXToolStripMenuItem1,
				this.dECToolStripMenuItem1,
				this.bINToolStripMenuItem1
			});
			this.dataToolStripMenuItem1.Name = "dataToolStripMenuItem1";
			this.dataToolStripMenuItem1.Size = new Size(152, 22);
			this.dataToolStripMenuItem1.Text = "Data";
			this.hEXToolStripMenuItem1.CheckOnClick = true;
			this.hEXToolStripMenuItem1.Name = "hEXToolStripMenuItem1";
			this.hEXToolStripMenuItem1.Size = new Size(96, 22);
			this.hEXToolStripMenuItem1.Text = "HEX";
			this.hEXToolStripMenuItem1.Click += new EventHandler(this.hEXToolStripMenuItem1_Click);
			this.dECToolStripMenuItem1.CheckOnClick = true;
			this.dECToolStripMenuItem1.Name = "dECToolStripMenuItem1";
			this.dECToolStripMenuItem1.Size = new Size(96, 22);
			this.dECToolStripMenuItem1.Text = "DEC";
			this.dECToolStripMenuItem1.Click += new EventHandler(this.dECToolStripMenuItem1_Click);
			this.bINToolStripMenuItem1.CheckOnClick = true;
			this.bINToolStripMenuItem1.Name = "bINToolStripMenuItem1";
			this.bINToolStripMenuItem1.Size = new Size(96, 22);
			this.bINToolStripMenuItem1.Text = "BIN";
			this.bINToolStripMenuItem1.Click += new EventHandler(this.bINToolStripMenuItem1_Click);
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new Size(6, 25);
			this.ClearButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.ClearButton.ImageTransparentColor = Color.Magenta;
			this.ClearButton.Name = "ClearButton";
			this.ClearButton.Size = new Size(23, 22);
			this.ClearButton.Text = "&Clear";
			this.ClearButton.ToolTipText = "Clear All Output Data";
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new Size(6, 25);
			this.toolStripDropDownButton1.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.toolStripDropDownButton1.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.modeToolStripMenuItem,
				this.timeToolStripMenuItem,
				this.cellNameToolStripMenuItem,
				this.parameterNameToolStripMenuItem,
				this.parameterAddressToolStripMenuItem,
				this.valueToolStripMenuItem,
				this.dataToolStripMenuItem,
				this.bytesToolStripMenuItem
			});
			this.toolStripDropDownButton1.ImageScaling = ToolStripItemImageScaling.None;
			this.toolStripDropDownButton1.ImageTransparentColor = Color.Magenta;
			this.toolStripDropDownButton1.Margin = new Padding(0, 1, 0, 1);
			this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
			this.toolStripDropDownButton1.Size = new Size(13, 23);
			this.toolStripDropDownButton1.Text = "Show Columns";
			this.toolStripDropDownButton1.DropDownOpening += new EventHandler(this.toolStripDropDownButton1_DropDownOpening);
			this.toolStripDropDownButton1.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.toolStripDropDownButton1_DropDownItemClicked);
			this.modeToolStripMenuItem.Name = "modeToolStripMenuItem";
			this.modeToolStripMenuItem.Size = new Size(163, 22);
			this.modeToolStripMenuItem.Text = "&Mode";
			this.timeToolStripMenuItem.Name = "timeToolStripMenuItem";
			this.timeToolStripMenuItem.Size = new Size(163, 22);
			this.timeToolStripMenuItem.Text = "&Time";
			this.cellNameToolStripMenuItem.Name = "cellNameToolStripMenuItem";
			this.cellNameToolStripMenuItem.Size = new Size(163, 22);
			this.cellNameToolStripMenuItem.Text = "&Cell Name";
			this.parameterNameToolStripMenuItem.Name = "parameterNameToolStripMenuItem";
			this.parameterNameToolStripMenuItem.Size = new Size(163, 22);
			this.parameterNameToolStripMenuItem.Text = "Parameter &Name";
			this.parameterAddressToolStripMenuItem.Name = "parameterAddressToolStripMenuItem";
			this.parameterAddressToolStripMenuItem.Size = new Size(163, 22);
			this.parameterAddressToolStripMenuItem.Text = "&Address";
			this.valueToolStripMenuItem.Name = "valueToolStripMenuItem";
			this.valueToolStripMenuItem.Size = new Size(163, 22);
			this.valueToolStripMenuItem.Text = "&Value";
			this.dataToolStripMenuItem.Name = "dataToolStripMenuItem";
			this.dataToolStripMenuItem.Size = new Size(163, 22);
			this.dataToolStripMenuItem.Text = "&Data";
			this.bytesToolStripMenuItem.Name = "bytesToolStripMenuItem";
			this.bytesToolStripMenuItem.Size = new Size(163, 22);
			this.bytesToolStripMenuItem.Text = "&Bytes";
			base.Controls.Add(this.panel1);
			base.Name = "CaptureWnd";
			base.Size = new Size(714, 398);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.CaptureWndtoolStrip.ResumeLayout(false);
			this.CaptureWndtoolStrip.PerformLayout();
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Removes all rows without raising CaptureWndCleared, unlike clear(), which the toolbar
		/// and the context menu use.
		/// </summary>
		public void Clear()
		{
			this._model.Nodes.Clear();
		}

		/// <summary>
		/// Removes all rows and then notifies CaptureWndCleared subscribers; the null check skips
		/// the call when nobody has subscribed.
		/// </summary>
		private void clear()
		{
			this._model.Nodes.Clear();
			if (this.CaptureWndCleared != null)
			{
				this.CaptureWndCleared(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// A right click within the top 18 pixels counts as a header click. It opens a column menu
		/// rebuilt each time, with checks taken from the current widths. Elsewhere the row menu
		/// opens with Copy and Save enabled only when rows are selected, and Clear always enabled.
		/// </summary>
		private void treeViewAdv1_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				if (sender == this.treeViewAdv1 && e.Location.Y < 18)
				{
					this._columnContextMenu.MenuItems.Clear();
					this.colItem = new MenuItem("Mode", new EventHandler(this.showHideColumns_Close));
					this.colItem.Checked = (this.modeColumn.Width > 0);
					this._columnContextMenu.MenuItems.Add(this.colItem);
					this.colItem = new MenuItem("Parameter Name", new EventHandler(this.showHideColumns_Close));
					this.colItem.Checked = (this.paramNameColumn.Width > 0);
					this._columnContextMenu.MenuItems.Add(this.colItem);
					this.colItem = new MenuItem("Address", new EventHandler(this.showHideColumns_Close));
					this.colItem.Checked = (this.addressColumn.Width > 0);
					this._columnContextMenu.MenuItems.Add(this.colItem);
					this.colItem = new MenuItem("Data", new EventHandler(this.showHideColumns_Close));
					this.colItem.Checked = (this.dataColumn.Width > 0);
					this._columnContextMenu.MenuItems.Add(this.colItem);
					this.colItem = new MenuItem("Bytes", new EventHandler(this.showHideColumns_Close));
					this.colItem.Checked = (this.bytesColumn.Width > 0);
					this._columnContextMenu.MenuItems.Add(this.colItem);
					this._columnContextMenu.Show(this.treeViewAdv1, e.Location);
					return;
				}
				bool enabled = this.treeViewAdv1.SelectedNodes.Count > 0;
				this._rClickMenu.MenuItems[0].Enabled = enabled;
				this._rClickMenu.MenuItems[1].Enabled = enabled;
				this._rClickMenu.Show(this.treeViewAdv1, e.Location);
			}
		}

		private void treeViewAdv1_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.C && e.Control)
			{
				this.copyData_Close(null, new EventArgs());
			}
		}

		/// <summary>
		/// Refreshes the checks from the current widths before the drop-down opens, so the clicked
		/// handler can read Checked as "visible". Exceptions are ignored.
		/// </summary>
		private void toolStripDropDownButton1_DropDownOpening(object sender, EventArgs e)
		{
			try
			{
				this.modeToolStripMenuItem.Checked = (this.modeColumn.Width > 0);
				this.parameterNameToolStripMenuItem.Checked = (this.paramNameColumn.Width > 0);
				this.parameterAddressToolStripMenuItem.Checked = (this.addressColumn.Width > 0);
				this.dataToolStripMenuItem.Checked = (this.dataColumn.Width > 0);
				this.bytesToolStripMenuItem.Checked = (this.bytesColumn.Width > 0);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Maps the clicked item's Name to a showHideColumn index; Time, Cell Name and Value have
		/// no column and do nothing. Any exception, such as from a clicked item that is not a
		/// ToolStripMenuItem, is swallowed.
		/// </summary>
		private void toolStripDropDownButton1_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			try
			{
				bool bShow = !(e.ClickedItem as ToolStripMenuItem).Checked;
				string name = e.ClickedItem.Name;
				if (name != null)
				{
					if (!(name == "modeToolStripMenuItem"))
					{
						if (!(name == "timeToolStripMenuItem"))
						{
							if (!(name == "cellNameToolStripMenuItem"))
							{
								if (!(name == "parameterNameToolStripMenuItem"))
								{
									if (!(name == "parameterAddressToolStripMenuItem"))
									{
										if (!(name == "valueToolStripMenuItem"))
										{
											if (!(name == "dataToolStripMenuItem"))
											{
												if (name == "bytesToolStripMenuItem")
												{
													this.showHideColumn(4, bShow);
												}
											}
											else
											{
												this.showHideColumn(3, bShow);
											}
										}
									}
									else
									{
										this.showHideColumn(2, bShow);
									}
								}
								else
								{
									this.showHideColumn(1, bShow);
								}
							}
						}
					}
					else
					{
						this.showHideColumn(0, bShow);
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Raised by clear() after all rows are removed, not by the public Clear().
		/// </summary>
		public event EventHandler CaptureWndCleared;

		/// <summary>
		/// Raised by the "Display Sequence Window" button; the host shows the sequencer.
		/// </summary>
		public event EventHandler DisplaySequenceWindow;

		private void toolStripButton1_Click(object sender, EventArgs e)
		{
			if (this.DisplaySequenceWindow != null)
			{
				this.DisplaySequenceWindow(this, e);
			}
		}

		private void ClearBtn_Click(object sender, EventArgs e)
		{
			this.clear();
		}

		/// <summary>
		/// Each Format handler unchecks its two siblings so that one base stays checked, stores the
		/// target base, updates the label, and converts the existing rows. The identifier must be
		/// set before the conversion, because the conversion reads it.
		/// </summary>
		private void dECToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			this.dECToolStripMenuItem1.Checked = true;
			this.hEXToolStripMenuItem1.Checked = false;
			this.bINToolStripMenuItem1.Checked = false;
			this._Data_identifyer = "DEC";
			this.DataLbl.Text = "Data: DEC";
			this.data_conversion(sender, e);
		}

		private void bINToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			this.dECToolStripMenuItem1.Checked = false;
			this.hEXToolStripMenuItem1.Checked = false;
			this.bINToolStripMenuItem1.Checked = true;
			this._Data_identifyer = "BIN";
			this.DataLbl.Text = "Data: BIN";
			this.data_conversion(sender, e);
		}

		private void hEXToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			this.dECToolStripMenuItem1.Checked = false;
			this.hEXToolStripMenuItem1.Checked = true;
			this.bINToolStripMenuItem1.Checked = false;
			this._Data_identifyer = "HEX";
			this.DataLbl.Text = "Data: HEX";
			this.data_conversion(sender, e);
		}

		/// <summary>
		/// Address counterpart of the Data handlers above; existing addresses are rewritten by
		/// address_conversion.
		/// </summary>
		private void hEXToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.hEXToolStripMenuItem.Checked = true;
			this.dECToolStripMenuItem.Checked = false;
			this.bINToolStripMenuItem.Checked = false;
			this._Address_identifyer = "HEX";
			this.AddressLbl.Text = "Address: HEX";
			this.address_conversion(sender, e);
		}

		private void dECToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.hEXToolStripMenuItem.Checked = false;
			this.dECToolStripMenuItem.Checked = true;
			this.bINToolStripMenuItem.Checked = false;
			this._Address_identifyer = "DEC";
			this.AddressLbl.Text = "Address: DEC";
			this.address_conversion(sender, e);
		}

		private void bINToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.hEXToolStripMenuItem.Checked = false;
			this.dECToolStripMenuItem.Checked = false;
			this.bINToolStripMenuItem.Checked = true;
			this._Address_identifyer = "BIN";
			this.AddressLbl.Text = "Address: BIN";
			this.address_conversion(sender, e);
		}

		/// <summary>
		/// Lets a row be dragged out of the tree, offering the TreeNodeAdv item as a copy.
		/// </summary>
		private void treeViewAdv1_ItemDrag(object sender, ItemDragEventArgs e)
		{
			if (e.Item != null)
			{
				this.treeViewAdv1.DoDragDrop(e.Item, DragDropEffects.Copy);
			}
		}

		private Panel panel1;

		private ToolStrip CaptureWndtoolStrip;

		private ToolStripButton ClearButton;

		private Panel panel2;

		private ToolStripSeparator toolStripSeparator1;

		private ToolStripSeparator toolStripSeparator3;

		private TreeViewAdv treeViewAdv1;

		private TreeColumn paramNameColumn;

		private TreeColumn addressColumn;

		private TreeColumn dataColumn;

		private TreeColumn bytesColumn;

		private NodeTextBox nodeTextBox4;

		private NodeTextBox nodeTextBox5;

		private NodeTextBox nodeTextBox6;

		private NodeTextBox nodeTextBox8;

		/// <summary>
		/// Header menu, cleared and rebuilt on every right click in the header strip.
		/// </summary>
		private ContextMenu _columnContextMenu = new ContextMenu();

		/// <summary>
		/// Row menu, built once in the constructor, so its item indices are fixed.
		/// </summary>
		private ContextMenu _rClickMenu = new ContextMenu();

		private Container components;

		private TreeColumn plusMinusColumn;

		private NodeTextBox nodeTextBox0;

		private ToolStripDropDownButton toolStripDropDownButton1;

		private ToolStripMenuItem modeToolStripMenuItem;

		private ToolStripMenuItem timeToolStripMenuItem;

		private ToolStripMenuItem cellNameToolStripMenuItem;

		private ToolStripMenuItem parameterNameToolStripMenuItem;

		private ToolStripMenuItem parameterAddressToolStripMenuItem;

		private ToolStripMenuItem valueToolStripMenuItem;

		private ToolStripMenuItem dataToolStripMenuItem;

		private ToolStripMenuItem bytesToolStripMenuItem;

		private TreeColumn modeColumn;

		private NodeTextBox nodeTextBox1;

		private ToolStripButton ClearBtn;

		/// <summary>
		/// The one model behind treeViewAdv1; every add, clear and conversion works on its
		/// top-level Nodes.
		/// </summary>
		private TreeModel _model;

		private ToolStripSeparator toolStripSeparator2;

		private bool _bHexDataDisplay;

		/// <summary>
		/// When true, AddText rewrites the hex data bytes of the first line as binary.
		/// </summary>
		private bool _bBinaryDataDisplay;

		/// <summary>
		/// Target base "HEX", "DEC" or "BIN" chosen in the Format menu; while it is null the
		/// conversion methods change nothing.
		/// </summary>
		private string _Address_identifyer;

		private string _Data_identifyer;

		private ToolStripDropDownButton FormatTool;

		private ToolStripMenuItem addressToolStripMenuItem;

		/// <summary>
		/// Public Format items. DisplayInfo and DisplayRegisterInfo read their Checked state to
		/// decide how new rows are written.
		/// </summary>
		public ToolStripMenuItem hEXToolStripMenuItem;

		public ToolStripMenuItem dECToolStripMenuItem;

		public ToolStripMenuItem bINToolStripMenuItem;

		public ToolStripMenuItem dataToolStripMenuItem1;

		public ToolStripMenuItem hEXToolStripMenuItem1;

		public ToolStripMenuItem dECToolStripMenuItem1;

		public ToolStripMenuItem bINToolStripMenuItem1;

		private Label AddressLbl;

		private Label DataLbl;

		private ToolStripButton toolStripButton1;

		/// <summary>
		/// When true, AddText shows the decimal address as four hex digits.
		/// </summary>
		private bool _bHexAddressDisplay;

		/// <summary>
		/// Last entry added; AddText attaches child rows to it and scrolls to it.
		/// </summary>
		private CaptureTreeNode node;

		private MenuItem colItem;


		/// <summary>
		/// Matches AddText's signature so the call can be sent to the UI thread with Invoke.
		/// </summary>
		protected delegate void AddTextDelegate(ref CaptureText captureText);
	}
}
