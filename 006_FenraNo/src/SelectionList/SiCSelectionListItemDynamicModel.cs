/*
 * Selection list item whose data lives in a SiIDataMerger. The merger is created lazily as a
 * SiCDynamicObject unless one is passed in. Initialize fixes the data type once. Update merges
 * incoming info into the object and then copies its IsSelected entry into the item. Property reads
 * and writes go through Data viewed as a string-keyed dictionary.
 */
using System;
using System.Collections.Generic;
using FenraNo.Base;
using FenraNo.Diagnostics;

namespace FenraNo.SelectionList
{
	/// <summary>
	///     Generic model for SelectionListItems
	/// </summary>
	public class SiCSelectionListItemDynamicModel : SiCSelectionListItemModel
	{
		#region Fields and Properties

		private SiIDataMerger _dynamicObject;

		private Type _initType;

		public Type InitType
		{
			get
			{
				return _initType;
			}
		}

		public SiIDataMerger DynamicObject
		{
			get
			{
				// The default object is created on first access, so the parameterless constructor
				// works without a supplied merger.
				if ( _dynamicObject == null )
					_dynamicObject = new SiCDynamicObject();
				return _dynamicObject;
			}
		}
		#endregion Fields and Properties

		#region Constructors

		public SiCSelectionListItemDynamicModel()
		{
		}

		public SiCSelectionListItemDynamicModel( SiIDataMerger dynamicObject )
		{
			_dynamicObject = dynamicObject;
		}

		public SiCSelectionListItemDynamicModel( Type infoTypeForInit )
		{
			Initialize( infoTypeForInit );
		}

		#endregion Constructors

		#region Methods

		public void Initialize( Type dataType )
		{
			if ( dataType == null )
				throw new ArgumentNullException( "dataType" );

			// Calling Initialize again with the same type only logs a warning. Calling it with a
			// different type after initialization throws ArgumentException.
			if ( _initType == dataType )
			{
				if ( SiCLogger.IsDevelopmentLoggingEnabled )
				{
					SiCDebugHelper.WarningWithSource( new SiCCallSiteInfo( "Initialize", "j:\\SVN\\Nova2_VS2010_A0 - Bugfix 4\\Sources\\Applications\\Common\\GUI\\FenraNo\\SelectionList\\SiCSelectionListItemDynamicModel.cs", 62 ), this, "Model is already initialized", new object[ 0 ] );
				}
			}
			else
			{
				if ( _initType != null )
				{
					throw new ArgumentException( "dataType <> _initType" );
				}
				// The type is recorded before InitializeOverride runs, so it stays recorded even
				// if the override throws.
				_initType = dataType;
				InitializeOverride( dataType );
			}
		}

		protected virtual void InitializeOverride( Type dataType )
		{
			DynamicObject.Initialize( dataType );
		}

		protected internal override void Update( object info )
		{
			// The unboxing cast requires the IsSelectedPropertyName entry to exist and hold a
			// bool. A missing entry yields null, and the cast then throws.
			DynamicObject.Update( info );
			// Update IsSelected depending on model
			IsSelected = (bool)GetProperty( IsSelectedPropertyName );
		}

		public object GetProperty( string propertyName )
		{
			// Data must implement IDictionary<string, object>, otherwise the cast throws. A
			// missing key returns null instead of throwing.
			if ( ( (IDictionary< string, object >)Data ).ContainsKey( propertyName ) )
			{
				var dict = GetDataAsDictionary();
				return dict[ propertyName ];
			}
			else
			{
				return null;
			}
		}

		public IDictionary< string, object > GetDataAsDictionary()
		{
			return (IDictionary< string, object >)Data;
		}

		public TProperty GetProperty< TProperty >( string propertyName )
		{
			var value = GetProperty( propertyName );
			// A missing key gives null, so for a value-type TProperty this cast throws
			// NullReferenceException.
			return (TProperty)value;
		}

		public void SetProperty<TProperty>( string propertyName, TProperty newValue )
		{
			var dict = GetDataAsDictionary();
			// The indexer adds the key if it is absent and overwrites it otherwise.
			dict[ propertyName ] = newValue;
		}

		#endregion Methods

		#region Data

		public object Data
		{
			get
			{
				return DynamicObject.Data;
			}
		}

		#endregion Data
	}
}
