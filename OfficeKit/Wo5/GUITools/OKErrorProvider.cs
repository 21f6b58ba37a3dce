/*
 * Extends components with an Error text and, for controls, with an icon alignment and padding. A
 * control's error goes straight to the inner ErrorProvider; any other component's error is kept in
 * ComponentErrors. All those texts are joined into GlobalError, which is shown as the error of
 * GlobalErrorControl when one is set. The LateBinding properties forward to the same methods for
 * ActualControl, the indexer and ErrorHandler expose the same get and set, and ErrorChanged
 * handlers supplied through IExtenderEventProvider are stored per component.
 */
using IxvoTia.Wo5.Constants;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Remoting.ErrorHandler;
using System;
using static IxvoTia.Wo5.GUITools.EventExtenderProviderDesignerFilterService;

namespace  IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// This class provides the ability to provide the Error-Values to a Global Control (e.g. a Label)
    /// </summary>
    [ProvideProperty("IconAlignment", typeof(System.Windows.Forms.Control))]
    [ProvideProperty("IconPadding", typeof(System.Windows.Forms.Control))]
    [Designer(typeof(ExtenderProviderEventDesigner))]
    [ProvideProperty("Error", typeof(IComponent))]
    public sealed partial class OKErrorProvider
        : Component, IExtenderProvider,
                     ISupportInitialize,
                     IExtenderEventProvider,
                     IObjectErrorHandling
    {
        /// <summary>
        /// Manual Displaying of the Error
        /// </summary>
        Dictionary<IComponent, string> ComponentErrors = new Dictionary<IComponent, string>();
        /// <summary>
        /// ErrorChanged handlers keyed by component; an entry exists only while at least one
        /// handler remains for it.
        /// </summary>
        private Dictionary<object, EventHandler> ErrorChangedHandler = new Dictionary<object, EventHandler>();

        public OKErrorProvider()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registers with the container first, so the container also disposes this component.
        /// </summary>
        public OKErrorProvider(System.ComponentModel.IContainer container)
            : base()
        {
            container.Add(this);
            InitializeComponent();
        }

        #region IExtenderProvider Members

        /// <summary>
        /// Accepts every IComponent, not only what the inner ErrorProvider extends, so non-control
        /// components also get an Error property.
        /// </summary>
        public bool CanExtend(object extendee)
        {
            return errorProvider1.CanExtend(extendee) || extendee is IComponent;
        }

        /// <summary>
        /// This Property is provided to supply the ErrorText Property to the Controls outside the Control.GetErrorText and Control.SetErrorText-Route
        /// </summary>
        /// <param name="ErrorOwner"></param>
        /// <param name="Error"></param>
        public void SetError(IComponent ErrorOwner, string Error)
        {
            // A control's error lives in the inner provider. Any other component's error goes into
            // ComponentErrors, and the rebuilt joined text is passed to GlobalError.
            if (ErrorOwner is Control)
            {
                errorProvider1.SetError((Control)ErrorOwner, Error);
            }
            else
            {
                GlobalError = GenerateGlobalError(ErrorOwner, Error);
            }
            ProzessError(ErrorOwner, Error);
        }

        public string GetError(IComponent ErrorOwner)
        {
            string value = null;
            if (ErrorOwner is Control)
            {
                value = errorProvider1.GetError((Control)ErrorOwner);
            }
            else
            {
                // A non-control owner is looked up in ComponentErrors, which gives null when no
                // error is recorded for it.
                value = ExtractFromGlobalError(ErrorOwner);
            }
            return value;
        }

        /// <summary>
        /// The designer writes the Error value only when it is non-empty.
        /// </summary>
        public bool ShouldSerializeError(IComponent ErrorOwner)
        {
            return !string.IsNullOrEmpty(GetError(ErrorOwner));
        }

        public void SetIconAlignment(IComponent ErrorOwner, ErrorIconAlignment IconAlignment)
        {
            if (ErrorOwner is Control)
            {
                errorProvider1.SetIconAlignment((Control)ErrorOwner, IconAlignment);
            }
        }

        /// <summary>
        /// Non-controls, and a null owner, report GlobalErrorIconAlignment; MiddleRight is only the
        /// starting value before the branch.
        /// </summary>
        public ErrorIconAlignment GetIconAlignment(IComponent ErrorOwner)
        {
            var value = ErrorIconAlignment.MiddleRight;
            if (ErrorOwner is Control)
            {
                value = errorProvider1.GetIconAlignment((Control)ErrorOwner);
            }
            else
            {
                value = GlobalErrorIconAlignment;
            }
            return value;

        }

        /// <summary>
        /// Only controls whose alignment differs from MiddleRight are serialized.
        /// </summary>
        public bool ShouldSerializeIconAlignment(IComponent ErrorOwner)
        {

            return ErrorOwner is Control && GetIconAlignment(ErrorOwner) != ErrorIconAlignment.MiddleRight;
        }

        /// <summary>
        /// For non-controls the value is dropped; reads for them always return
        /// GlobalErrorIconPadding.
        /// </summary>
        public void SetIconPadding(IComponent ErrorOwner, int IconPadding)
        {
            if (ErrorOwner is Control)
            {
                errorProvider1.SetIconPadding((Control)ErrorOwner, IconPadding);
            }
        }

        public int GetIconPadding(IComponent ErrorOwner)
        {
            int value;
            if (ErrorOwner is Control)
            {
                value = errorProvider1.GetIconPadding((Control)ErrorOwner);
            }
            else
            {
                value = GlobalErrorIconPadding;
            }
            return value;
        }

        /// <summary>
        /// True only for controls with a nonzero padding.
        /// </summary>
        public bool ShouldIconPadding(IComponent ErrorOwner)
        {
            return ErrorOwner is Control && GetIconPadding(ErrorOwner) != 0;
        }
        #endregion

        private Control _ActualControl;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("KIT.LateBinding")]
        public Control ActualControl
        {
            get { return _ActualControl; }
            set { _ActualControl = value; }
        }

        [Category("KIT.LateBinding")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ErrorText
        {
            // ActualControl may be any control; these LateBinding properties just forward to the
            // methods taking an owner, and a null ActualControl reads as no error and ignores writes.
            get { return ActualControl == null ? null : GetError(ActualControl); }
            set { if (ActualControl != null) SetError(ActualControl, value); }
        }





        /// <summary>
        /// With a null ActualControl the getter returns the global alignment and the setter does
        /// nothing, because null is no Control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("KIT.LateBinding")]
        public ErrorIconAlignment IconAlignement
        {
            get
            {
                return GetIconAlignment(ActualControl);
            }
            set
            {
                SetIconAlignment(ActualControl, value);
            }
        }

        /// <summary>
        /// Padding is forwarded the same way: a null or non-control ActualControl reads the global
        /// padding and ignores writes.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("KIT.LateBinding")]
        public int ErrorIconPadding
        {
            get
            {
                return GetIconPadding(ActualControl);
            }
            set
            {
                SetIconPadding(ActualControl, value);
            }
        }
        /// <summary>
        /// Returns this component itself as its IObjectErrorHandling.
        /// </summary>
        public IObjectErrorHandling ErrorHandler
        {
            get { return this; }
        }

        private Control _GlobalErrorControl = null;
        /// <summary>
        /// This Control generates it's output for an Addtional Control to manually display
        /// </summary>
        [DefaultValue(null)]
        public Control GlobalErrorControl
        {
            get { return _GlobalErrorControl; }
            set
            {
                _GlobalErrorControl = value;
            }
        }

        private int _GlobalErrorIconPadding = 0;
        [DefaultValue(0)]
        public int GlobalErrorIconPadding
        {
            get { return _GlobalErrorIconPadding; }
            set { _GlobalErrorIconPadding = value; }
        }

        private ErrorIconAlignment _GlobalErrorIconAlignment;
        public ErrorIconAlignment GlobalErrorIconAlignment
        {
            get { return _GlobalErrorIconAlignment; }
            set { _GlobalErrorIconAlignment = value; }
        }

        /// <summary>
        /// Without GlobalErrorControl, each read rebuilds the text from ComponentErrors and writes
        /// are ignored. With it, reads return that control's error from the inner provider, and
        /// writes set that error after applying the global padding and alignment.
        /// </summary>
        public string GlobalError
        {
            get
            {
                if (null == GlobalErrorControl)
                    return GenerateGlobalError();
                return errorProvider1.GetError(GlobalErrorControl);
            }
            set
            {
                if (null != GlobalErrorControl)
                {
                    errorProvider1.SetIconPadding(GlobalErrorControl, GlobalErrorIconPadding);
                    errorProvider1.SetIconAlignment(GlobalErrorControl, GlobalErrorIconAlignment);
                    errorProvider1.SetError(GlobalErrorControl, value);
                }
            }
        }

        /// <summary>
        /// Serialized only when a GlobalErrorControl exists and shows a non-empty text.
        /// </summary>
        private bool ShouldSerializeGlobalError()
        {
            return null != GlobalErrorControl && !string.IsNullOrEmpty(GlobalError);
        }

        /// <summary>
        /// This Method is called whenever an Error is set.
        ///     This Method Could be used in advanced Applications.
        /// </summary>
        /// <param name="ErrorOwner"></param>
        /// <param name="Error"></param>
        private void ProzessError(IComponent ErrorOwner, string Error)
        {
        }

        /// <summary>
        /// This Method generated the GlobalError-String to be able to show it directly to the user.
        /// </summary>
        /// <remarks>If you do not supply an GlobalErrorControl but just ask for the Global Error, this Method will be called directly.</remarks>
        /// <param name="ErrorOwner"></param>
        /// <param name="Error"></param>
        /// <returns></returns>
        private string GenerateGlobalError(IComponent ErrorOwner, string Error)
        {
            // An empty or null Error removes the owner's entry, so clearing an error shortens
            // GlobalError; a non-empty one adds or replaces the entry.
            if (!string.IsNullOrEmpty(Error))
            {
                ComponentErrors[ErrorOwner] = Error;
            }
            else
            {
                ComponentErrors.Remove(ErrorOwner);
            }
            return GenerateGlobalError();
        }

        /// <summary>
        /// Joins the recorded errors with a line break after each one: errors "A" and "B" give "A",
        /// a line break, "B", a line break. No entries give an empty string.
        /// </summary>
        private string GenerateGlobalError()
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            foreach (var ce in ComponentErrors)
            {
                s.AppendLine(ce.Value);
            }
            return s.ToString();
        }

        private string ExtractFromGlobalError(IComponent ErrorOwner)
        {
            string value = null;
            if (ComponentErrors.TryGetValue(ErrorOwner, out value))
            {
                return value;
            }
            return null;
        }

        #region ISupportInitialize Members

        /// <summary>
        /// Initialization is passed on to the inner provider, so designer-generated BeginInit and
        /// EndInit calls bracket its setup.
        /// </summary>
        public void BeginInit()
        {
            ((ISupportInitialize)errorProvider1).BeginInit();
        }

        public void EndInit()
        {
            ((ISupportInitialize)errorProvider1).EndInit();
        }

        #endregion

        #region IExtenderEventProvider Members

        /// <summary>
        /// The same add and remove delegates are returned whatever EventName is asked for.
        /// </summary>
        AddRemoveProvidedEventDelegate IExtenderEventProvider.GetAddDelegate(string EventName)
        {
            return new AddRemoveProvidedEventDelegate(AddErrorChangedEventHandler);
        }

        AddRemoveProvidedEventDelegate IExtenderEventProvider.GetRemoveDelegate(string EventName)
        {
            return new AddRemoveProvidedEventDelegate(RemoveErrorChangedEventHandler);
        }

        /// <summary>
        /// Handlers are keyed by the component they belong to, so each component has its own
        /// ErrorChanged chain.
        /// </summary>
        internal void AddErrorChangedEventHandler(object component, Delegate value)
        {

            EventHandler handler;
            if (!ErrorChangedHandler.TryGetValue(component, out handler))
            {
                // The first handler for a component is rebuilt from value.Target and value.Method;
                // later handlers are combined as they are given.
                handler = (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), value.Target, value.Method);
                ErrorChangedHandler[component] = handler;
            }
            else
            {
                handler = (EventHandler)Delegate.Combine(handler, value);
                ErrorChangedHandler[component] = handler;
            }
        }

        /// <summary>
        /// Delegate.Remove returns null once the last handler is gone; the entry is then dropped,
        /// so only components with handlers stay in the dictionary.
        /// </summary>
        internal void RemoveErrorChangedEventHandler(object component, Delegate value)
        {
            EventHandler handler;
            if (ErrorChangedHandler.TryGetValue(component, out handler))
            {
                handler = (EventHandler)Delegate.Remove(handler, value);
                if (handler == null)
                {
                    ErrorChangedHandler.Remove(component);
                }
                else
                {
                    ErrorChangedHandler[component] = handler;
                }
            }
        }




        /// <summary>
        /// Invokes the owner's handler chain with the owner as sender; owners without handlers are
        /// skipped.
        /// </summary>
        private void OnErrorChanged(IComponent ErrorOwner)
        {
            EventHandler handler;
            if (ErrorChangedHandler.TryGetValue(ErrorOwner, out handler))
            {
                handler(ErrorOwner, EventArgs.Empty);
            }
        }


        #endregion

        /// <summary>
        /// Indexer form of GetError and SetError, hidden from the property grid and from
        /// serialization.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string this[IComponent ErrorOwner]
        {
            get { return GetError(ErrorOwner); }
            set { SetError(ErrorOwner, value); }
        }

        /// <summary>
        /// Read from the inner provider, so errors of non-control components count only through the
        /// joined text shown on GlobalErrorControl.
        /// </summary>
        [Browsable(false)]
        public bool HasErrors
        {
            get
            {
                return errorProvider1.HasErrors;
            }
        }
    }
}
