using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Valnenix.General
{
	/// <summary>
	/// Class to manage the accelerator keys in GUI-objects.
    /// </summary>
	public class AcceleratorOrganiser
	{
		#region Data members

		/// <summary>
		/// Set when accelerators could not be assigned uniquely.
		/// </summary>
		private bool myFailureMode;

		/// <summary>
		/// The accelerator keys that are already taken.
		/// </summary>
		private string myAcceleratorsInUse = "";

		/// <summary>
		/// The controls handled by the organiser.
		/// </summary>
		private List<acceleratorInfo> myControls = new List<acceleratorInfo>();

		#endregion

		#region Unit tests

		/// <summary>
		/// These self-checks are private and throw InvalidOperationException on the first mismatch.
		/// They show that an odd run of ampersands loses one and an even run is kept.
		/// </summary>
		private void test_KeyRemovalSelection()
		{
			if ( removeAcceleratorKeys("abcde") != "abcde" )
			{
				throw new System.InvalidOperationException("Test failed : removeAcceleratorKeys.1");
			}
			if ( removeAcceleratorKeys("&abcde") != "abcde" )
			{
				throw new System.InvalidOperationException("Test failed : removeAcceleratorKeys.2");
			}
			// Double ampersands is for our class a indication of no accelerated string
			if ( removeAcceleratorKeys("&&abcde") != "&&abcde" )
			{
				throw new System.InvalidOperationException("Test failed : removeAcceleratorKeys.3");
			}
			// Odd number of ampersands is also not handled
			if ( removeAcceleratorKeys("&&&abcde") != "&&abcde" )
			{
				throw new System.InvalidOperationException("Test failed : removeAcceleratorKeys.4");
			}
			if ( removeAcceleratorKeys("&&&&abcde") != "&&&&abcde" )
			{
				throw new System.InvalidOperationException("Test failed : removeAcceleratorKeys.5");
			}
			if ( removeAcceleratorKeys("abcde&") != "abcde" )
			{
				throw new System.InvalidOperationException("Test failed : removeAcceleratorKeys.6");
			}
			// Symbols and digits have the same upper and lower case, so they are skipped, and the
			// first letter, A, is marked.
			if ( AcceleratedString("!£$%^*()123456789 A") != "!£$%^*()123456789 &A" )
			{
				throw new System.InvalidOperationException("Test failed : removeAcceleratorKeys.7");
			}

			clear();
		}

		// Will only test the customer builder part , not the history handling part
		private void test_ControlHandling()
		{
			// A null control is allowed: only the text and key are recorded.
			SetAcceleratedStringForControlText( null , "ABC" );
			SetAcceleratedStringForControlText( null , "ABC" );
			if ( ! myControls[0].KeyIs('A') || ! myControls[1].KeyIs('B') )
			{
				throw new System.InvalidOperationException("Accelerate.Test 1 failed");
            }

			SetAcceleratedStringForControlText( null , "AB" );
			if ( ! myControls[0].KeyIs('A') || ! myControls[1].KeyIs('B') || ! myControls[2].KeyIs('C') )
			{
				throw new System.InvalidOperationException("Accelerate.Test 2 failed");
            }

			// Can add until FailureMode has been triggered
			SetAcceleratedStringForControlText( null , "AB" );
			if ( ! myFailureMode )
			{
				throw new System.InvalidOperationException("Accelerate.Test 3 failed");
			}

			foreach ( acceleratorInfo ai in myControls )
			{
				// To test that controls are cleared of AcceleratorKeys in failure mode
				if ( removeAcceleratorKeys(ai.Text()) != ai.Text() )
				{
					throw new System.InvalidOperationException("Accelerate.Test 4 failed");
				}
			}

			clear();

			SetAcceleratedStringForControlText( null , "ABC" );
			SetAcceleratedStringForControlText( null , "AaB" );
			if ( ! myControls[0].KeyIs('A') || ! myControls[1].KeyIs('B') )
			{
				throw new System.InvalidOperationException("Accelerate.Test 5 failed");
			}

		}

		#endregion

		/// <summary>
		/// Copy constructor, taking a copy of the AcceleratorOrganiser object.
		/// Sets the Text of the controls to their current Text.
		/// </summary>
		/// <param name="sourceAcceleratorOrganiser"></param>
		public AcceleratorOrganiser( AcceleratorOrganiser sourceAcceleratorOrganiser )
		{
			// The list is copied, but the entries themselves are shared with the source organiser.
			// Every shared control's Text is written again with its stored text.
			if ( sourceAcceleratorOrganiser != null )
			{
				myAcceleratorsInUse = sourceAcceleratorOrganiser.myAcceleratorsInUse;
				myControls = new List<acceleratorInfo>( sourceAcceleratorOrganiser.myControls );
				foreach ( acceleratorInfo ai in myControls )
				{
					ai.UpdateControlText();
				}
				myFailureMode = sourceAcceleratorOrganiser.myFailureMode;
			}
		}

		/// <summary>
		/// Only there for running tests. Dummy constructor
		/// </summary>
		/// <param name="UnitTest">Value not used for anything</param>
		private AcceleratorOrganiser( bool UnitTest )
		{
		}

		/// <summary>
		/// Standard constructor
		/// </summary>
		public AcceleratorOrganiser()
		{
		}

		/// <summary>
		/// Accelerate a GUI control.
		/// "IN is for failure-handling. Use of
		/// duplicate key, except for characters with different cases,
		/// will make the AcceleratorOrganiser to not set any accelerators.
		/// </summary>
		/// <param name="control">Control to set accelerator for</param>
		/// <param name="stringToAccelerate">The string that should be accelerated.</param>
		public void SetAcceleratedStringForControlText( Control control , string stringToAccelerate )
		{
			// Not allowed to play around with the Text control of TabPages as is
			// possible for controls in them.
			// Thus TabPages dont have to include accelerator keys.
			if ( control is TabPage)
			{
				return;
			}

			// Once a clash has happened, every later control is left without an accelerator until
			// clear resets the organiser.
			if ( myFailureMode )
			{
				if ( control != null )
				{
					control.Text = removeAcceleratorKeys( stringToAccelerate );
				}
				return;
			}

			// Find the accelerator
			char acceleratorKey;
			string text = AcceleratedString( stringToAccelerate , out acceleratorKey );

			// When no accelerator can be found, the whole process will be done
			// all over again until only one accelerator is missing for one or
			// more controls. These can then get the same accelerator,
			// without affecting the rest of the controls.
			myControls.Add( new acceleratorInfo(control, text, acceleratorKey) );
			// A missing key triggers a full reassignment. Entries are sorted by diversity, fewest
			// distinct characters first, so the most constrained texts choose first. If any entry
			// still finds no free letter, all accelerators are removed.
			if ( acceleratorKey == '\0' )
			{
				myControls.Sort();
				myAcceleratorsInUse = "";
				foreach ( acceleratorInfo ai in myControls )
				{
					if (!ai.AccelerateString( this ))
					{
						// Ok. Failures are most probably unknown at the time
						// of their appearance. Thus Failure Mode.
						myFailureMode = true;
						break;
					}
				}
				if ( myFailureMode )
				{
					foreach ( acceleratorInfo ai in myControls )
					{
						ai.ClearAcceleration();
					}
				}
			}
		}

		/// <summary>
		/// Finds an unused accelerator for a selectableObject GUI-object.
		/// </summary>
		/// <param name="stringToAccelerate">The string that should be accelerated.</param>
		/// <param name="acceleratorKey">The accelerator key that has been used.</param>
		/// <returns></returns>
		public string AcceleratedString( string stringToAccelerate , out char acceleratorKey )
		{
			// Default value indicating that no accelerator key is found.
			acceleratorKey = '\0';

			stringToAccelerate = removeAcceleratorKeys(stringToAccelerate);

			// A character counts as a letter only when its upper and lower forms differ. Keys are
			// stored in upper case, so "a" and "A" clash.
			string upper = stringToAccelerate.ToUpper();
			string lower = stringToAccelerate.ToLower();

			// The first free letter wins, e.g. "ABC" gives "&ABC" when A is free, or "A&BC" when
			// only A is taken.
			for ( Int16 i = 0 ; i < upper.Length ; i++ )
			{
				// Accelerators are case insensitive!
				if ( upper[i] != lower[i] &&
					myAcceleratorsInUse.IndexOf( upper[i] ) == -1 )
				{
					acceleratorKey = upper[i];
					myAcceleratorsInUse += acceleratorKey.ToString();
					// The & goes in front of the chosen character, and the key is reserved in
					// myAcceleratorsInUse before the method returns.
					return stringToAccelerate.Insert( i , "&" );
				}
			}
			// If no accelerator could be set then return original string.
			return stringToAccelerate;
		}

		/// <summary>
		/// Finds an unused accelerator for a selectableObject GUI-object.
		/// </summary>
		/// <param name="stringToAccelerate">The string that should be accelerated.</param>
		/// <returns></returns>
		public string AcceleratedString( string stringToAccelerate )
		{
			char acceleratorKey;
			return AcceleratedString( stringToAccelerate , out acceleratorKey );
		}

		/// <summary>
		/// Removed the accelerator ampersand from a string
		/// </summary>
		public string RemoveAccelerator( string stringToUnaccelerate )
		{
			return removeAcceleratorKeys( stringToUnaccelerate );
		}

		/// <summary>
		/// Removes accelerator keys from a string. To be done prior to AcceleratedString
		/// </summary>
		/// <param name="theString">The string from which accelerator keys are to be removed</param>
		/// <returns></returns>
		static private string removeAcceleratorKeys( string theString )
		{
			// Only runs of ampersands followed by a character are examined. An odd run loses one
			// &, an even run stays as an escaped literal, e.g. "&&&x" gives "&&x".
			Int16 i = 0;
			Int16 preAmpersandSequence = 0;
			for ( ; i < theString.Length ; i++ )
			{
				// Counts ampersands. If they're odd nothing is removed
				if ( theString[i] == '&' )
				{
					preAmpersandSequence ++;
				}
				else
				{
					// Always followed by a character
					if ( preAmpersandSequence % 2 != 0 )
					{
						// The string shrinks by one, so i steps back to stay on the same
						// character.
						i--;
						theString = theString.Remove( i , 1 );
					}
					preAmpersandSequence = 0;
				}
			}
			// Ending with odd number of ampersand !?!?! Ridiculous.
			// should tho certainly be handled!!!
			if ( preAmpersandSequence % 2 != 0 )
			{
				theString = theString.Substring( 0 , theString.Length - 1 );
			}

			return theString;
		}
	
		/// <summary>
		/// Clears the organiser of controls and their accelerators.
		/// </summary>
		private void clear()
		{
			// All entries, reserved keys and the failure flag are reset together.
			myControls.Clear();
			myAcceleratorsInUse = "";
			myFailureMode = false;
		}

		private class acceleratorInfo : IComparable<acceleratorInfo>
		{
			private Control myControl;
			private string myText;
			/// <summary>
			/// The accelerator key . '\0' for no key.
			/// </summary>
			private char myKey;
			/// <summary>
			/// To evaluate the uniqueness of the string. The higher the number,
			/// the more unique is the string.
			/// </summary>
			private Int16 myDiversity;

			public acceleratorInfo(Control theControl , string theText , char theKey)
			{
				myControl = theControl;
				myText = theText;
				if ( myControl != null )
				{
					// The control's Text is set as soon as the entry is created, before any
					// reassignment.
					myControl.Text = myText;
				}
                myKey = theKey;
				// The diversity is the number of distinct characters after ampersands are removed;
				// case counts, so "AaB" gives 3.
				myDiversity = diversity();
			}

			#region IComparable Members

			/// <summary>
			/// Comparison of two acceleratorInfo object intended for sorting purpose.
			/// Comparison is done on a diversity basis to force as many different accelerators
			/// as possible to be set during setting of new accelerators.
			/// </summary>
			/// <param name="rhs">The object to be compared with "this".</param>
			/// <returns>A value less than 0, 0 or greater than 0 as defined for classes
			/// implementing the IComparable interface.</returns>
			public int CompareTo(acceleratorInfo rhs)
			{
				// diversity() recomputes the value when it has been zeroed, on both sides, so an
				// entry compares equal to itself; ties are broken by ordinal-culture text order.
				int returnValue = diversity().CompareTo(rhs.diversity());
				if ( returnValue == 0 )
				{
					returnValue = myText.CompareTo(rhs.myText);
				}
				return returnValue;
			}

			#endregion

			public bool AccelerateString( AcceleratorOrganiser ao )
			{
                // The call writes the new key, or '\0', straight into myKey, so a failed attempt
                // also clears the old key.
                string acceleratedText = ao.AcceleratedString(myText, out myKey);
				if ( myKey != '\0' )
				{
					if ( myControl != null )
					{
						myControl.Text = acceleratedText;
					}
                    myText = acceleratedText;
					// Zero marks the cached diversity as stale, so it is recomputed from the new
					// text the next time it is compared.
					myDiversity = 0;
                    return true;
				}
				return false;
			}

			public void UpdateControlText()
			{
				if ( myControl != null )
				{
					myControl.Text = myText;
				}
			}

			
			public void ClearAcceleration()
			{
				myText = removeAcceleratorKeys(myText);
				if ( myControl != null )
				{
					myControl.Text = myText;
				}
				myKey = '\0';
			}

			public bool KeyIs( char key )
			{
				return myKey == key;
			}

			public string Text()
			{
				return myText;
			}

			private Int16 diversity()
			{
				// 0 is the not-yet-computed marker; an empty text also gives 0 and is recounted on
				// each call.
				if ( myDiversity == 0 )
				{
					string theStringOfUniqueChars = "";
					string theNormalString = removeAcceleratorKeys(myText);
					Int16 count = 0;
					foreach ( char c in theNormalString )
					{
						if ( theStringOfUniqueChars.IndexOf(c) == -1 )
						{
							count ++;
							theStringOfUniqueChars += c;
						}
					}
					myDiversity = count;
				}
				return myDiversity;
			}
		}
	}
}
