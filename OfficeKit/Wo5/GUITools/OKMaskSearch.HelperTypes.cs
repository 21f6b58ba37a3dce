/*
 * Nested helper types for the OKMaskSearch control: enums that pick the search target, editing
 * mode, layout and data view; a property-only marker attribute; and a memento State that saves and
 * restores lookup and search settings held as byte arrays. State writes a BitVector32 of presence
 * flags first, then only the flagged fields in a fixed order, and reading walks the same flags in
 * the same order. A KryptonGroup subclass follows, owning a designer components container that is
 * released when the group is disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SimmoTech.Utils.Serialization;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Business;


namespace IxvoTia.Wo5.GUITools
{
  #pragma warning disable 1591, 658, 661

  public sealed partial class OKMaskSearch : UserControl, ISupportInitialize, IGUIPropertyAccessProvider, IGUIEventAccessProvider, IMementoOwner, IGUIAccessorProvider
  {
    public enum Search
    {
      Kunde,
      Lieferant,
      Vertreter,
      All
    }

    public enum Mode
    {
      input,
      search_editable_with_editbutton,
      search_editable_without_editbutton,
      search_not_editable_with_editbutton,
      search_not_editable_with_clearbutton,
      search_not_editable_without_editbutton,
      only_Information
    }

    public enum Orientation
    {
      vertical,
      horizontal
    }

    public enum View
    {
      Info,
      All,
      Stammdaten,
      StammdatenEigen,
      LieferAnschrift,
      Info_LieferAnschrift,
      Info_Kommunikation,
      Info_Konto,
      Info_Konto_Fremd,
      Info_Konto_SEPA_Fremd,
      Konto,
      Stammdaten_Konto
    }
    
    /// <summary>
    /// Marker with no members, allowed only on properties, at most once per property and not
    /// inherited by overriding properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    private sealed class ValueExportAttribute : Attribute
    {
      public ValueExportAttribute()
      {
      }
    }
    
    /// <summary>
    /// Snapshot of the control's configuration. Flag constants, fields and the two serialization
    /// methods must stay in step: adding a field means adding a bit, a flag test, a write and a
    /// matching read in the same position.
    /// </summary>
    private sealed class State : Memento, IOwnedDataSerializableAndRecreatable, IOwnedDataSerializable, ISerializationDataNesting
    {
      /// <summary>
      /// Each constant is a single-bit mask (1, 2, 4, … 64), so it can serve directly as a
      /// BitVector32 indexer and each flag stays independent of the others.
      /// </summary>
      const int HasLookupAnredeConfig			= 1<<0;
      const int HasLookupLandConfig				= 1<<1;
      const int HasLookupTitelConfig				= 1<<2;
      const int HasSearchInIndex					= 1<<3;
      const int HasSearchPersonConfig			= 1<<4;
      const int HasSearchPersonDropDownConfig	= 1<<5;
      const int HasLookupPLZConfig				= 1<<6;
		
      public byte[] LookupAnredeConfig;
      public byte[] LookupLandConfig;
      public byte[] LookupTitelConfig;
      public byte[] LookupPLZConfig;
      /// <summary>
      /// -1 marks "not set"; only values of 0 or more are serialized, so a restored State without
      /// the flag keeps this -1.
      /// </summary>
      public int    SearchInIndex = -1;
      public byte[] SearchPersonConfig;
      public byte[][] SearchPersonDropDownConfig;
		
      public override Type MementoOwnerType
      {
        get { return(typeof(OKMaskSearch)); }
      }
		
      /// <summary>
      /// A field counts as present only if it is non-null and non-empty. Example: LookupLandConfig
      /// = new byte[0] clears its bit, nothing is written, and after reading the field is null, not
      /// empty.
      /// </summary>
      private BitVector32 GetSerializationContext()
      {
        BitVector32 serializationContext = new BitVector32();
        serializationContext[HasLookupAnredeConfig]			  = ((LookupAnredeConfig != null) && (LookupAnredeConfig.Length > 0));
        serializationContext[HasLookupLandConfig]			    = ((LookupLandConfig != null) && (LookupLandConfig.Length > 0));
        serializationContext[HasLookupTitelConfig]			  = ((LookupTitelConfig != null) && (LookupTitelConfig.Length > 0));
        serializationContext[HasSearchInIndex]				    = (SearchInIndex >= 0);
        serializationContext[HasSearchPersonConfig]			  = ((SearchPersonConfig != null) && (SearchPersonConfig.Length > 0));
        serializationContext[HasSearchPersonDropDownConfig]	= ((SearchPersonDropDownConfig != null) && (SearchPersonDropDownConfig.Length > 0));
        serializationContext[HasLookupPLZConfig]			    = ((LookupPLZConfig != null) && (LookupPLZConfig.Length > 0));
				
        return(serializationContext);
      }
      /// <summary>
      /// The flags are written before any data because the reader needs them to know which fields
      /// follow; the write order below must match DeserializeOwnedData exactly.
      /// </summary>
      public void SerializeOwnedData(SerializationWriter writer, object context)
      {
        BitVector32 serializationContext = GetSerializationContext();
        writer.WriteOptimized(serializationContext);
				
        if (serializationContext[HasLookupAnredeConfig])
        {
          // The length goes first because the raw bytes that follow carry no length of their own;
          // the reader reads this count and passes it to ReadBytesDirect.
          writer.WriteOptimized(LookupAnredeConfig.Length);
          writer.WriteBytesDirect(LookupAnredeConfig);
        }
        if (serializationContext[HasLookupLandConfig])
        {
          writer.WriteOptimized(LookupLandConfig.Length);
          writer.WriteBytesDirect(LookupLandConfig);
        }
        if (serializationContext[HasLookupTitelConfig])
        {
          writer.WriteOptimized(LookupTitelConfig.Length);
          writer.WriteBytesDirect(LookupTitelConfig);
        }
        if (serializationContext[HasSearchInIndex])
        {
          writer.WriteOptimized(SearchInIndex);
        }
        if (serializationContext[HasSearchPersonConfig])
        {
          writer.WriteOptimized(SearchPersonConfig.Length);
          writer.WriteBytesDirect(SearchPersonConfig);
        }
        if (serializationContext[HasSearchPersonDropDownConfig])
        {
          // The outer count is written optimized, then each inner array through the BinaryWriter
          // overload selected by the cast; the reader reads each element back with ReadByteArray.
          writer.WriteOptimized(SearchPersonDropDownConfig.Length);
          foreach (byte[] config in SearchPersonDropDownConfig)
          {
            ((BinaryWriter)writer).Write(config);
          }
        }
        if (serializationContext[HasLookupPLZConfig])
        {
          writer.WriteOptimized(LookupPLZConfig.Length);
          writer.WriteBytesDirect(LookupPLZConfig);
        }
      }
      public void DeserializeOwnedData(SerializationReader reader, object context)
      {
        // Fields whose bit is clear are left untouched, so they keep whatever value the instance
        // already had, such as null or the -1 default.
        BitVector32 serializationContext = reader.ReadOptimizedBitVector32();
				
        if (serializationContext[HasLookupAnredeConfig])
        {
          LookupAnredeConfig = reader.ReadBytesDirect(reader.ReadOptimizedInt32());
        }
        if (serializationContext[HasLookupLandConfig])
        {
          LookupLandConfig = reader.ReadBytesDirect(reader.ReadOptimizedInt32());
        }
        if (serializationContext[HasLookupTitelConfig])
        {
          LookupTitelConfig = reader.ReadBytesDirect(reader.ReadOptimizedInt32());
        }
        if (serializationContext[HasSearchInIndex])
        {
          SearchInIndex = reader.ReadOptimizedInt32();
        }
        if (serializationContext[HasSearchPersonConfig])
        {
          SearchPersonConfig = reader.ReadBytesDirect(reader.ReadOptimizedInt32());
        }
        if (serializationContext[HasSearchPersonDropDownConfig])
        {
          // The outer array is sized from the stored count and then filled one element at a time
          // in written order.
          SearchPersonDropDownConfig = new byte[reader.ReadOptimizedInt32()][];
          for (int i=0; i < SearchPersonDropDownConfig.Length; i++)
          {
            SearchPersonDropDownConfig[i] = reader.ReadByteArray();
          }
        }
        if (serializationContext[HasLookupPLZConfig])
        {
          LookupPLZConfig = reader.ReadBytesDirect(reader.ReadOptimizedInt32());
        }
      }
			
      /// <summary>
      /// Yields a getter/setter pair for every byte-array field so the memento base can read or
      /// replace the data; SearchInIndex is not exposed here. Being an iterator, the drop-down
      /// element count is taken when the sequence is enumerated, not when this is called.
      /// </summary>
      public sealed override IEnumerable<Accessor> GetInternalData()
      {
        yield return (new Accessor(delegate() {return(LookupAnredeConfig);},
                                   delegate(byte[] data){LookupAnredeConfig = data;}));
        yield return (new Accessor(delegate() {return(LookupLandConfig);},
                                   delegate(byte[] data){LookupLandConfig = data;}));
        yield return (new Accessor(delegate() {return(LookupTitelConfig);},
                                   delegate(byte[] data){LookupTitelConfig = data;}));
        yield return (new Accessor(delegate() {return(LookupPLZConfig);},
                                   delegate(byte[] data){LookupPLZConfig = data;}));
        yield return (new Accessor(delegate() {return(SearchPersonConfig);},
                                   delegate(byte[] data){SearchPersonConfig = data;}));
        if (SearchPersonDropDownConfig != null)
        {
          for (int i = 0; i < SearchPersonDropDownConfig.Length; i++)
          {
            // Copying i into a fresh local gives each pair of delegates its own index; capturing
            // the loop variable would leave every accessor pointing past the last element once the
            // loop ends.
            int index = i;
            yield return (new Accessor(delegate() {return(SearchPersonDropDownConfig[index]);},
                                       delegate(byte[] data){SearchPersonDropDownConfig[index] = data;}));
          }
        }
      }
      /// <summary>
      /// State has no nested mementos, so the sequence is empty.
      /// </summary>
      public sealed override IEnumerable<gnesteddel> GetNestedData()
      {
        yield break;
      }
    }
  }
  
  
  public sealed class OKGroup : KryptonGroup
  {
    System.ComponentModel.IContainer components;
		
    public OKGroup()
    {
      this.InitializeComponent();
    }
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
      base.ScaleControl(factor, specified);
    }
    /// <summary>
    /// The components container is disposed only on an explicit dispose (disposing true); the base
    /// class is disposed in both cases.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if(disposing)
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    /// <summary>
    /// Creates the container that Dispose later releases; it is called from the constructor so
    /// components is set before any disposal.
    /// </summary>
    void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }
  }
}
