/*
 * Runs the person input mask as a modal service. InvokeService accepts one string command and
 * tries to load, validate and save the mask without showing it. If that is cancelled or throws, it
 * opens the mask modally instead. A nested memento holds an optional mask search state, which is
 * serialized behind a one-bit presence flag.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Windows.Forms;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using SimmoTech.Utils.Serialization;
using IxvoTia.OfficeKit.Memento;
using System.Collections.Generic;

namespace IxvoTia.Wo5.Personen
{
	public sealed partial class PersonDiskret : Wo5MaskOnlyInputWindow, IModalServicePlugin
	{
		#region Klassen

		sealed class PersonDiskretState : NoInternalDataMemento, IOwnedDataSerializableAndRecreatable
		{
			/// <summary>
			/// Bit mask, the lowest bit, in the serialization context; it marks that a
			/// MaskSearchState object follows, and writer and reader must use the same mask.
			/// </summary>
			private const int HasMaskSearchState = 1;

			internal Memento MaskSearchState;


			#region Konstruktoren

			public PersonDiskretState() : base()
			{
			}

			#endregion

            public override Type MementoOwnerType => typeof(PersonDiskret);

			#region Methoden

			private BitVector32 GetSerializationContext()
			{
				var context = new BitVector32();

				context[HasMaskSearchState] = (this.MaskSearchState != null);

				return context;
			}

			public void SerializeOwnedData(SerializationWriter writer, object context)
			{
				var serializationContext = this.GetSerializationContext();
				// The flag is written before the object so DeserializeOwnedData knows whether an
				// object follows; reading must mirror this order exactly.
				writer.WriteOptimized(serializationContext);

				if (serializationContext[HasMaskSearchState])
				{
					writer.WriteObject(this.MaskSearchState);
				}
			}

			public void DeserializeOwnedData( SerializationReader reader, object context )
			{
				BitVector32 serializationContext = reader.ReadOptimizedBitVector32();
				if (serializationContext[HasMaskSearchState])
				{
					// A stored object that is not a Memento yields null through the as cast,
					// leaving MaskSearchState null.
					MaskSearchState = reader.ReadObject() as Memento;
				}
			}

			public override IEnumerable<gnesteddel> GetNestedData()
			{
				if (this.MaskSearchState != null)
				{
					// Nested data is yielded only while the search state is set; the delegate
					// reads the field when invoked, not when yielded.
					yield return new gnesteddel(() => MaskSearchState);
				}
			}

			#endregion

		}
		#endregion

		#region Ereignisse

		public event PluginStateChangedHandler PluginStateChanged;

		#endregion

		#region Methoden

		/// <summary>
		/// Returns NoError only for the single string InvokeSaveAndExit when the silent save
		/// succeeds or the modal dialog ends with OK; any other argument count or value returns
		/// Failed.
		/// </summary>
		public KitServiceResult InvokeService(params object[] Params)
		{
			switch (Params.Length)
			{
			case 1:
				switch (Params[0] as string)
				{
					case InvokeSaveAndExit:
						try
						{
							// Runs the form's load logic directly, before any display, so the exit
							// validation and save below work on loaded data.
							this.OnLoad(null);

							try
							{
								// Imitates a user closing with OK so the validation and save
								// handlers run as on a normal close; either handler can set Cancel
								// to stop the silent save.
								FormClosingEventArgs eventArgs = new FormClosingEventArgs(CloseReason.UserClosing, false);
								this.DialogResult = DialogResult.OK;
								this.OnValidateOnExit(eventArgs);

								if (!eventArgs.Cancel)
								{
									this.OnSaveOnExit(eventArgs);

									if (!eventArgs.Cancel)
									{
										return KitServiceResult.NoError;
									}
								}
							}
							catch (Exception ex)
							{
								MessageBox.Show(
									string.Concat("Bitte überprüfen Sie die Daten und speichern Sie mit OK:",
									Environment.NewLine,
									"Folgender Fehler wurde ausgelöst:",
									Environment.NewLine,
									ex.Message),
									 "Fehler beim Anlegen der Person",
									MessageBoxButtons.OK,
									MessageBoxIcon.Asterisk);

							}

							// Reached when validation or saving cancelled or threw; the mask then
							// opens modally for correction, and OK there still counts as success.
							return this.OpenModal() == KitDialogResult.OK
								? KitServiceResult.NoError
								: KitServiceResult.Failed;
						}
						catch (Exception ex)
						{
							Trace.WriteLineIf(
								IxvoTia.OfficeKit.RemoteLoader.Loader.PublicTrace.TraceError,
								ex.Message,
								"PersonDiskret.InvokeService.SaveAndExit");
							return KitServiceResult.Failed;
						}

					default:
						break;
				}

				break;

			default:
				break;
			}


			return KitServiceResult.Failed;
		}
		#endregion
	}
}
