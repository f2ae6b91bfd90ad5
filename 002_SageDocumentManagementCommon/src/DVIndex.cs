/*
 * Describes one DocuVault index by id, type, description and length, and enforces naming and size
 * limits through validating setters. Both constructors assign through the properties, so an
 * invalid id, an over-long description or an out-of-range length throws during construction.
 * ValidateIndexId, IsValidIndexIdChar and StripIllegalIndexIdChars can also be used on their own.
 * Two converters map DVIndexType to and from the lowercase strings "text" and "numeric".
 */
using System;

namespace Sage.DocumentManagement.Common
{

	/// <summary>Utility class to use for creating and enumerating through available DocuVault indexes.</summary>
	public class DVIndex
	{

		public const int _maxTextLength = 239;
		public const int _minTextLength	= 1;
		public const int _maxDescLength	= 199;

		/// <summary>
		/// Unlike the other limits, this is a mutable static, so a change affects every later
		/// validation in the process.
		/// </summary>
		public static int _maxIdLength = 127;

		public const string _cypIndexTypeText		= "text";
		public const string _cypIndexTypeNumeric	= "numeric";

		private string _id;
		private DVIndexType _type;
		private string _desc;
		private int _length;

		public DVIndex(string id, DVIndexType type, string desc, int length)
		{
			Id = id;
			Type = type;
			Description = desc;

			// Only text indexes keep the caller's length; any other type gets 239, whatever was
			// passed.
			if (_type == DVIndexType.Text)
				Length = length;
			else
				Length = _maxTextLength;
		}

		public DVIndex(string id, DVIndexType type, string desc)
		{
			Id = id;
			Type = type;
			Description = desc;

			if (_type == DVIndexType.Text)
				Length = _maxTextLength;
			else
				Length = _maxTextLength;
		}

		public string Id 
		{
			get { return _id; }
			set
			{ 
				ValidateIndexId( value );
				_id = value;
			}
		}

		public static void ValidateIndexId( string idxId )
		{
			if ( idxId == "" )
				throw new ArgumentException( "Cannot set index id to empty." );

			if ( idxId.Length > _maxIdLength )
				throw new ArgumentException( string.Format( "Maximum index length is {0}.", _maxIdLength ) );

			// Char.IsWhiteSpace lets tabs and other whitespace through this check. The checks that
			// follow reject only leading or trailing spaces and tabs and runs of two spaces, so "A
			// B" passes while "A  B" and " AB" throw.
			foreach ( char charIdx in idxId )
			{
				if ( !IsValidIndexIdChar( charIdx ) )
					throw new ArgumentException( "Index id can only contain alpha-numeric, blank, hyphen, or underscore characters.");
			}

			if ( idxId.StartsWith( " " ) || idxId.EndsWith( " " ) ||
				idxId.StartsWith( "\t" ) || idxId.EndsWith( "\t" ) )
				throw new ArgumentException( "Index id cannot begin or end with a space.");

			if ( idxId.IndexOf( "  " ) != -1 )
				throw new ArgumentException( "Index id cannot contain consecutive spaces." );
		}

		public static bool IsValidIndexIdChar( char charIdx )
		{
			if ( ! ( Char.IsLetterOrDigit( charIdx ) ||
					Char.IsWhiteSpace( charIdx ) ||
					( charIdx == '-') || ( charIdx == '_') ) )
				return false;
			else
				return true;
		}

		/// <summary>
		/// The foreach walks the original string even though idxId is reassigned, and each illegal
		/// character is replaced everywhere it occurs; "a/b.c" with "_" becomes "a_b_c". The
		/// spacing rules from ValidateIndexId are not applied.
		/// </summary>
		public static void StripIllegalIndexIdChars( ref string idxId, string replacement )
		{
			foreach ( char charIdx in idxId )
			{
				if ( ! IsValidIndexIdChar( charIdx ) )
					idxId = idxId.Replace( charIdx.ToString(), replacement );
			}
		}

		public DVIndexType Type
		{
			get { return _type; }
			set	{ _type = value; }
		}

		public string Description
		{
			get { return _desc; }
			set
			{
				if ( value.Length > _maxDescLength )
					throw new DmBaseException( string.Format( "Error on DVIndex::set_Description:  maximum length is {0}.", _maxDescLength ) );

				_desc = value;
			}
		}

		public int Length
		{
			get { return _length; }
			set
			{
				if ( value < _minTextLength || value > _maxTextLength )
					throw new DmBaseException( string.Format( "Error on DVIndex::set_Length:  length must be between {0} and {1}.", _minTextLength, _maxTextLength ));

				_length = value;
			}
		}

		public static string GetIndexTypeStringForEnum( DVIndexType type )
		{
			switch ( type )
			{
				case DVIndexType.Text:
					return _cypIndexTypeText;
			case DVIndexType.Numeric:
					return _cypIndexTypeNumeric;
			default:
					throw new DmBaseException( "DVIndex::GetIndexTypeStringForEnum called with invalid DVIndexType." );
			}
		}

		public static DVIndexType GetEnumForIndexTypeString( string type )
		{
			// Lowercasing makes the match case-insensitive, so "Numeric" maps to
			// DVIndexType.Numeric.
			switch ( type.ToLower() )
			{
				case _cypIndexTypeText:
					return DVIndexType.Text; 
				case _cypIndexTypeNumeric:
					return DVIndexType.Numeric;
				default:
					throw new DmBaseException( "DVIndex::GetEnumForIndexTypeString called with invalid Cypress index type." );
			}
		}
	} // class DVIndex

} // namespace Sage.DocumentManagement.Common
