/*
 * A paged document viewer built on ItemsControl, where each item is a SiCFlowDocumentViewerItem
 * showing one page of the bound FlowDocument. When Document changes and pagination is already
 * done, the viewer builds the page items at once. Otherwise it waits for the paginator's
 * PaginationCompleted event, then adds or removes items until their count equals the page count
 * and raises ItemsInvalidated. Zoom, edit, print, save and fit-to-width commands are bound on
 * Loaded and removed on Unloaded. A SiCFlowDocumentViewerHelper is attached to the template's
 * scroll viewer and viewport, and is recreated on template application and on reload. The zoom
 * commands scale Zoomfactor and clamp it between MinZoomfactor and MaxZoomfactor; setting the
 * property directly is not clamped.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using Microsoft.Win32;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// The template should provide a ScrollViewer named PART_ScrollContent and a viewport element
    /// named PART_ViewportContent. If either is missing, GetTemplateChild yields null and the
    /// helper is attached with null in its place.
    /// </summary>
    [TemplatePart(Name = "PART_ViewportContent", Type = typeof(ItemsPresenter))]
    [TemplatePart(Name = "PART_ScrollContent", Type = typeof(ScrollViewer))]
    public class SiCFlowDocumentViewer : ItemsControl
    {
        #region Member Vars
        /// <summary>
        /// Null until OnApplyTemplate runs. Used to jump back to the top when the document changes.
        /// </summary>
        private System.Windows.Controls.ScrollViewer _scrollContent;
        /// <summary>
        /// Set to null on Unloaded and replaced on template application, so every use checks for
        /// null first.
        /// </summary>
        private SiCFlowDocumentViewerHelper _flowDocumentViewerHelper;
        #endregion Member Vars

        #region PrintFailed event

        /// <summary>
        /// Raised by Print with the caught exception and IsTerminating false, instead of letting
        /// the exception propagate.
        /// </summary>
        public event UnhandledExceptionEventHandler PrintFailed;

        #endregion PrintFailed event

        #region ItemsInvalidated event

        /// <summary>
        /// Raised at the end of each InvalidateItems call, after the page items have been brought
        /// to the page count.
        /// </summary>
        public event EventHandler ItemsInvalidated;
        #endregion ItemsInvalidated event

        #region Properties

        /// <summary>
        /// Indicates if the document can be printed using the CS control.
        /// </summary>
        public Boolean CanPrint
        {
            // True only if at least one item exists and the first one is a page item, because
            // Print prints through Items[0].
            get
            {
                bool canPrint = false;
                if (Items != null && Items.Count > 0 && Items[0] is SiCFlowDocumentViewerItem)
                {
                    canPrint = true;
                }
                return canPrint;
            }
        }

        /// <summary>
        /// Routed UI command to request (save) something from the FlowDocumentViewer.
        /// </summary>
        public static RoutedCommand SaveCommand { get; private set; } = null;
        /// <summary>
        /// Routed UI command to request editing of the FlowDocumentViewer value display.
        /// </summary>
        public static RoutedCommand EditCommand { get; private set; } = null;
        /// <summary>
        /// Routed UI command to request a printing of the FlowDocument.
        /// </summary>
        public static RoutedCommand PrintCommand { get; private set; } = null;
        /// <summary>
        /// Routed UI command to request the fitting of the FlowDocument to the display with/width.
        /// </summary>
        public static RoutedCommand FitToWidthCommand { get; private set; } = null;
        #endregion Properties

        #region DependencyProperties

        #region Zoomfactor property
        /// <summary>
        /// Starts at 1. The zoom commands multiply or divide it by 1.5, and FitToWidthCommand
        /// resets it to 1.
        /// </summary>
        [Description("Gibt zurück oder setzt den aktuellen Zoomfactor mit dem das Dokument angezeigt wird.")]
        [Browsable(true)]
        [Category("Evvovik")]
        public Double Zoomfactor
        {
            get { return (Double)this.GetValue(ZoomfactorProperty); }
            set { this.SetValue(ZoomfactorProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Zoomfactor.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ZoomfactorProperty =
            DependencyProperty.Register("Zoomfactor", typeof(Double), typeof(SiCFlowDocumentViewer), new FrameworkPropertyMetadata((Double)1));

        #endregion Zoomfactor property

        #region MaxZoomfactor property
        /// <summary>
        /// Upper bound used only by the increase-zoom command; defaults to 10.
        /// </summary>
        [Browsable(true)]
        [Description("Gibt zurück oder setzt den maximalen Zoomfactor mit dem das Dokument angezeigt werden soll.")]
        [Category("Evvovik")]
        public Double MaxZoomfactor
        {
            get { return (Double)this.GetValue(MaxZoomfactorProperty); }
            set { this.SetValue(MaxZoomfactorProperty, value); }
        }

        public static readonly DependencyProperty MaxZoomfactorProperty =
            DependencyProperty.Register("MaxZoomfactor", typeof(Double), typeof(SiCFlowDocumentViewer), new FrameworkPropertyMetadata((Double)10));

        #endregion MaxZoomfactor property

        #region MinZoomfactor property
        /// <summary>
        /// Lower bound used only by the decrease-zoom command; defaults to 0.1.
        /// </summary>
        [Description("Gibt zurück oder setzt den minimalen Zoomfactor mit dem das Dokument angezeigt werden soll.")]
        [Browsable(true)]
        [Category("Evvovik")]
        public Double MinZoomfactor
        {
            get { return (Double)this.GetValue(MinZoomfactorProperty); }
            set { this.SetValue(MinZoomfactorProperty, value); }
        }

        public static readonly DependencyProperty MinZoomfactorProperty =
            DependencyProperty.Register("MinZoomfactor", typeof(Double), typeof(SiCFlowDocumentViewer), new FrameworkPropertyMetadata(0.1));

        #endregion MinZoomfactor property

        #region Document property
        [Description("Gibt zurück oder setzt ein änderbares FlowDocument, dass in diesem Control entsprechend visuell seitenweise präsentiert wird.")]
        [Category("Evvovik")]
        [Browsable(true)]
        public FlowDocument Document
        {
            get { return (FlowDocument)this.GetValue(DocumentProperty); }
            set { this.SetValue(DocumentProperty, value); }
        }

        public static readonly DependencyProperty DocumentProperty =
            DependencyProperty.Register("Document", typeof(FlowDocument), typeof(SiCFlowDocumentViewer), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(DocumentPropertyChanged)));

        /// <summary>
        /// Runs on each Document change. It may scroll back to the top, then moves the
        /// PaginationCompleted subscription from the old paginator to the new one. If the new page
        /// count is already valid, it rebuilds the items at once.
        /// </summary>
        private static void DocumentPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            SiCFlowDocumentViewer thisViewer = sender as SiCFlowDocumentViewer;
            if (thisViewer != null)
            {
                //checking if the content scroll target should be set to top
                if (thisViewer._scrollContent != null && thisViewer.Items != null && thisViewer.Items.Count > 1)
                {
                    if (thisViewer.Items[0] is SiCFlowDocumentViewerItem)
                    {
                        SiCFlowDocumentViewerItem firstPageElement = thisViewer.Items[0] as SiCFlowDocumentViewerItem;
                        // Scrolls to the top when VerticalOffset exceeds ActualHeight ×
                        // (Zoomfactor − 1). For a first page 500 high at zoom 2, that means
                        // offsets above 500; at zoom 1, any offset above 0. The check runs only
                        // when more than one page item exists.
                        if ((firstPageElement.ActualHeight * thisViewer.Zoomfactor) < (thisViewer._scrollContent.VerticalOffset + firstPageElement.ActualHeight))
                        {
                            thisViewer._scrollContent.ScrollToTop();
                        }
                    }
                }

                //handle events
                if (args.OldValue is IDocumentPaginatorSource)
                {
                    IDocumentPaginatorSource currentFlowDocument = args.OldValue as IDocumentPaginatorSource;
                    if (currentFlowDocument.DocumentPaginator is DynamicDocumentPaginator)
                    {
                        DynamicDocumentPaginator currentPaginator = currentFlowDocument.DocumentPaginator as DynamicDocumentPaginator;
                        // Unsubscribing the old paginator keeps a late pagination of the previous
                        // document from rebuilding items for the new one.
                        currentPaginator.PaginationCompleted -= thisViewer.CurrentDocumentPaginator_PaginationCompleted;
                    }
                }

                if (args.NewValue is IDocumentPaginatorSource)
                {
                    IDocumentPaginatorSource currentFlowDocument = args.NewValue as IDocumentPaginatorSource;
                    if (currentFlowDocument.DocumentPaginator is DynamicDocumentPaginator)
                    {
                        DynamicDocumentPaginator currentPaginator = currentFlowDocument.DocumentPaginator as DynamicDocumentPaginator;
                        // If pagination is still pending, items are built from
                        // PaginationCompleted; otherwise the known page count is used right away.
                        // A document whose paginator is not a DynamicDocumentPaginator gets no
                        // items from this method.
                        if (!currentFlowDocument.DocumentPaginator.IsPageCountValid)
                        {
                            currentPaginator.PaginationCompleted += thisViewer.CurrentDocumentPaginator_PaginationCompleted;
                        }
                        else
                        {
                            thisViewer.InvalidateItems(currentPaginator.PageCount);
                        }
                    }
                }
            }
        }

        #endregion

        #region EditInput property
        [Category("Evvovik")]
        [Browsable(true)]
        [Description("Gibt zurück oder setzt den Text, der durch editieren gesetzt werden soll.")]
        public string EditInput
        {
            get { return (string)this.GetValue(EditInputProperty); }
            set { this.SetValue(EditInputProperty, value); }
        }
        /// <summary>
        /// Binds two-way by default, so a binding on EditInput writes edited text back to its
        /// source without an explicit Mode.
        /// </summary>
        public static readonly DependencyProperty EditInputProperty =
            DependencyProperty.Register("EditInput", typeof(string), typeof(SiCFlowDocumentViewer), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        #endregion

        #region IsEditable property
        [Description("Gibt zurück oder setzt einen Wert der angibt, ob der Inhalt des Dokumentes mit Hilfe eines Zusatzfensters editiert werden kann oder nicht.")]
        [Category("Evvovik")]
        [Browsable(false)]
        public bool IsEditable
        {
            get { return (bool)this.GetValue(IsEditableProperty); }
            set { this.SetValue(IsEditableProperty, value); }
        }
        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register("IsEditable", typeof(bool), typeof(SiCFlowDocumentViewer), new FrameworkPropertyMetadata(false));
        #endregion

        #region EditInputPopup property
        [Description("Gibt zurück oder setzt (privat) die Sichtbarkeit des Eingabefensters.")]
        [Browsable(false)]
        [Category("Evvovik")]
        public Visibility EditInputVisibility
        {
            get { return (Visibility)this.GetValue(EditInputVisibilityProperty); }
            set { this.SetValue(EditInputVisibilityProperty, value); }
        }
        public static readonly DependencyProperty EditInputVisibilityProperty =
            DependencyProperty.Register("EditInputVisibility", typeof(Visibility), typeof(SiCFlowDocumentViewer), new FrameworkPropertyMetadata(Visibility.Collapsed));
        #endregion EditInputPopup property

        #region DefaultFilename property
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt einen Defaultnamen für das Speichern des Dokuments.")]
        [Browsable(true)]
        public string DefaultFilename
        {
            get { return (string)this.GetValue(DefaultFilenameProperty); }
            set { this.SetValue(DefaultFilenameProperty, value); }
        }
        public static readonly DependencyProperty DefaultFilenameProperty =
            DependencyProperty.Register("DefaultFilename", typeof(string), typeof(SiCFlowDocumentViewer), new FrameworkPropertyMetadata(string.Empty));
        #endregion
        #endregion DependencyProperties

        #region Constructor
        public SiCFlowDocumentViewer()
        {
            Loaded += SiCFlowDocumentViewer_Loaded;
            Unloaded += SiCFlowDocumentViewer_Unloaded;
        }
        #endregion Constructor

        #region Statische Methoden
        private static void InitializeCommands()
        {
            SaveCommand = new RoutedCommand("SaveCommand", typeof(SiCFlowDocumentViewer));
            EditCommand = new RoutedCommand("EditCommand", typeof(SiCFlowDocumentViewer));
            PrintCommand = new RoutedCommand("PrintCommand", typeof(SiCFlowDocumentViewer));
            FitToWidthCommand = new RoutedCommand("FitToWidthCommand", typeof(SiCFlowDocumentViewer));
        }
        /// <summary>
        /// Runs once for the type. It registers the default style key so the theme style for this
        /// type is picked up. It also creates the four routed commands before any instance can bind
        /// them.
        /// </summary>
        static SiCFlowDocumentViewer()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCFlowDocumentViewer), new FrameworkPropertyMetadata(typeof(SiCFlowDocumentViewer)));
            InitializeCommands();
        }
        #endregion Statische Methoden

        #region Methoden unseres Controls
        /// <summary>
        /// Points every existing item at the current Document. The foreach casts each item, so
        /// every item must be a SiCFlowDocumentViewerItem.
        /// </summary>
        private void InvalidateItemsDataContext()
        {
            if (Items != null)
            {
                foreach (SiCFlowDocumentViewerItem item in Items)
                {
                    item.Document = Document;
                }
            }
        }

        /// <summary>
        /// Makes the item count equal pagecount. With 2 items and pagecount 4, items with
        /// PageNumber 2 and 3 are added. With 5 items and pagecount 3, the items at indices 4 and 3
        /// are removed. Existing items are first given the current Document.
        /// </summary>
        private void InvalidateItems(int pagecount)
        {
            #region initialize/ refresh ItemsPresenter
            InvalidateItemsDataContext();

            if (Items != null && pagecount > Items.Count)
            {
                for (Int32 id = Items.Count; id < pagecount; id++)
                {
                    SiCFlowDocumentViewerItem item = new SiCFlowDocumentViewerItem()
                    {
                        PageNumber = id,
                        Document = Document,
                    };
                    Items.Add(item);
                }
            }
            else if (Items != null && pagecount < Items.Count)
            {
                // Walking backwards keeps the remaining indices valid while RemoveAt shifts later
                // items.
                for (Int32 id = Items.Count - 1; id >= 0; id--)
                {
                    if (id >= pagecount)
                    {
                        Items.RemoveAt(id);
                    }
                }
            }

            // The helper is null before the template is applied and while the control is unloaded.
            if (_flowDocumentViewerHelper != null)
            {
                _flowDocumentViewerHelper.UpdateMouseCoords();
            }
            #endregion

            RaiseItemsInvalidated();
        }

        private void RaiseItemsInvalidated()
        {
            if (this.ItemsInvalidated != null)
            {
                this.ItemsInvalidated(this, EventArgs.Empty);
            }
        }

        private void RaisePrintFailedEvent(Exception currentException)
        {
            if (this.PrintFailed != null)
            {
                this.PrintFailed(this, new UnhandledExceptionEventArgs(currentException, false));
            }
        }
        #endregion Methoden unseres Controls

        #region EventHandler
        /// <summary>
        /// CanExecute starts false, so these handlers only ever set it to true. Fit-to-width is
        /// offered whenever the zoom is not exactly 1.0.
        /// </summary>
        private void OnFitToWidthCommandCanExecuted(object sender, CanExecuteRoutedEventArgs args)
        {
            if (!Zoomfactor.Equals(1.0))
            {
                args.CanExecute = true;
            }
        }

        private void OnFitToWidthCommandExecute(object sender, ExecutedRoutedEventArgs args)
        {
            Zoomfactor = 1.0;
        }

        private void OnIncreaseZoomCommandCanExecuted(object sender, CanExecuteRoutedEventArgs args)
        {
            // Enabled while Zoomfactor is at most MaxZoomfactor; the execute handler then clamps
            // the result.
            if (Zoomfactor <= MaxZoomfactor)
            {
                args.CanExecute = true;
            }
        }

        private void OnDecreaseZoomCommandExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // Divides by 1.5 and clamps. For example, 0.12 / 1.5 = 0.08, which becomes the default
            // MinZoomfactor of 0.1.
            Double zoomfactor = Zoomfactor / (Double)1.5;
            if (zoomfactor < MinZoomfactor)
            {
                zoomfactor = MinZoomfactor;
            }
            if (_flowDocumentViewerHelper != null)
            {
                _flowDocumentViewerHelper.UpdateMouseCoords();
            }
            Zoomfactor = zoomfactor;
        }

        private void OnDecreaseZoomCommandCanExecuted(object sender, CanExecuteRoutedEventArgs args)
        {
            // Disabled once Zoomfactor reaches MinZoomfactor.
            if (Zoomfactor > MinZoomfactor)
            {
                args.CanExecute = true;
            }
        }

        private void OnIncreaseZoomCommandExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // Multiplies by 1.5 and clamps. For example, 1 becomes 1.5, then 2.25; from 9 the
            // result 13.5 becomes the default MaxZoomfactor of 10.
            Double zoomfactor = Zoomfactor * (Double)1.5;
            if (zoomfactor > MaxZoomfactor)
            {
                zoomfactor = MaxZoomfactor;
            }
            if (_flowDocumentViewerHelper != null)
            {
                _flowDocumentViewerHelper.UpdateMouseCoords();
            }
            Zoomfactor = zoomfactor;
        }



        private void OnSaveCommandCanExecuted(object sender, CanExecuteRoutedEventArgs args)
        {
            // Save is offered as soon as any page item exists.
            if (Items != null && Items.Count > 0)
            {
                args.CanExecute = true;
            }
        }

        private void OnSaveCommandExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // Asks for a target file, then writes the document's pages as an XPS package.
            // FileMode.Create overwrites an existing file of the same name.
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = ".xps";
            saveFileDialog.Filter = "XPS (*.xps) | *.xps";
            saveFileDialog.FileName = DefaultFilename;
            if (saveFileDialog.ShowDialog() == true)
            {
                Stream saveFileStream = new FileStream(saveFileDialog.FileName, FileMode.Create);
                Package xpsPackage = System.IO.Packaging.Package.Open(saveFileStream, FileMode.Create);
                XpsDocument xpsDocument = new XpsDocument(xpsPackage, CompressionOption.Normal);
                DocumentPaginator paginator = ((IDocumentPaginatorSource)Document).DocumentPaginator;
                // Forces pagination to finish so all pages are serialized, not just those already
                // laid out.
                paginator.ComputePageCount();
                XpsSerializationManager xpsWriter = new XpsSerializationManager(new XpsPackagingPolicy(xpsDocument), false);
                xpsWriter.SaveAsXaml(((IDocumentPaginatorSource)Document).DocumentPaginator);
                // Closed in reverse order of creation: XPS document, then package, then file
                // stream.
                xpsDocument.Close();
                xpsPackage.Close();
                saveFileStream.Close();
            }
        }

        private void OnPrintCommandCanExecuted(object sender, CanExecuteRoutedEventArgs args)
        {
            args.CanExecute = this.CanPrint;
        }

        private void OnPrintCommandExecute(object sender, ExecutedRoutedEventArgs args)
        {
            Print();
        }

        private void OnEditCommandCanExecuted(object sender, CanExecuteRoutedEventArgs args)
        {
            if (Items != null && Items.Count > 0)
            {
                args.CanExecute = true;
            }
        }

        /// <summary>
        /// Toggles the edit popup. SetCurrentValue changes the value without replacing a binding or
        /// local value set on EditInputVisibility.
        /// </summary>
        private void OnEditCommandExecute(object sender, ExecutedRoutedEventArgs args)
        {
            //setzen der Visibilität des Popups
            if (EditInputVisibility == Visibility.Visible)
            {
                this.SetCurrentValue(EditInputVisibilityProperty, Visibility.Collapsed);
            }
            else
            {
                this.SetCurrentValue(EditInputVisibilityProperty, Visibility.Visible);
            }
        }
        
        /// <summary>
        /// This method call sends a FlowDocument to the printer.
        /// </summary>
        public void Print()
        {
            // Any failure is caught and reported through PrintFailed, including an empty Items
            // list or a first item that is not a page item.
            try
            {
                (Items[0] as SiCFlowDocumentViewerItem).Print();
            }
            catch (Exception e)
            {
                RaisePrintFailedEvent(e);
            }
        }
        #endregion EventHandler

        #region overridden Methods
        /// <summary>
        /// Re-reads the template parts and detaches any helper already attached, so only one helper
        /// follows the current template's scroll viewer and viewport.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _scrollContent = GetTemplateChild("PART_ScrollContent") as ScrollViewer;
            FrameworkElement viewportContent = GetTemplateChild("PART_ViewportContent") as FrameworkElement;
            if (_flowDocumentViewerHelper != null)
            {
                _flowDocumentViewerHelper.Detach();
                _flowDocumentViewerHelper = null;
            }
            _flowDocumentViewerHelper = new SiCFlowDocumentViewerHelper();
            _flowDocumentViewerHelper.Attach(this, _scrollContent, viewportContent);
        }

        #endregion overridden Methods

        #region EventHandler
        /// <summary>
        /// Bindings are added on every Loaded and cleared on Unloaded, so reloading does not
        /// duplicate them.
        /// </summary>
        private void SiCFlowDocumentViewer_Loaded(object sender, RoutedEventArgs e)
        {
            this.CommandBindings.Add(new CommandBinding(NavigationCommands.IncreaseZoom, OnIncreaseZoomCommandExecute, OnIncreaseZoomCommandCanExecuted));
            this.CommandBindings.Add(new CommandBinding(NavigationCommands.DecreaseZoom, OnDecreaseZoomCommandExecute, OnDecreaseZoomCommandCanExecuted));
            this.CommandBindings.Add(new CommandBinding(EditCommand, OnEditCommandExecute, OnEditCommandCanExecuted));
            this.CommandBindings.Add(new CommandBinding(PrintCommand, OnPrintCommandExecute, OnPrintCommandCanExecuted));
            this.CommandBindings.Add(new CommandBinding(SaveCommand, OnSaveCommandExecute, OnSaveCommandCanExecuted));
            this.CommandBindings.Add(new CommandBinding(FitToWidthCommand, OnFitToWidthCommandExecute, OnFitToWidthCommandCanExecuted));
            // The helper is detached on Unloaded, so it is attached again when the control reloads.
            if (_flowDocumentViewerHelper == null)
            {
                _flowDocumentViewerHelper = new SiCFlowDocumentViewerHelper();
                _flowDocumentViewerHelper.Attach(this, _scrollContent, GetTemplateChild("PART_ViewportContent") as FrameworkElement);
            }
        }

        private void SiCFlowDocumentViewer_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_flowDocumentViewerHelper != null)
            {
                _flowDocumentViewerHelper.Detach();
                _flowDocumentViewerHelper = null;
            }
            // Clear removes every command binding on this control, including any added from
            // outside.
            this.CommandBindings.Clear();
        }

        /// <summary>
        /// Reads the page count now, but rebuilds the items later on the dispatcher at Loaded
        /// priority, after the pagination callback has returned.
        /// </summary>
        private void CurrentDocumentPaginator_PaginationCompleted(object sender, EventArgs e)
        {
            if (Document is IDocumentPaginatorSource)
            {
                IDocumentPaginatorSource currentFlowDocument = Document;
                if (currentFlowDocument.DocumentPaginator is DynamicDocumentPaginator)
                {
                    int currentPageCount = currentFlowDocument.DocumentPaginator.PageCount;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        InvalidateItems(currentPageCount);
                    }), DispatcherPriority.Loaded);
                }
            }
        }
        #endregion EventHandler
    }

    /// <summary>
    /// One page of a FlowDocument. The viewer sets Document and a zero-based PageNumber, and Print
    /// goes through the base class.
    /// </summary>
    public class SiCFlowDocumentViewerItem : System.Windows.Controls.Primitives.DocumentViewerBase
    {
        #region PageNumber property
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt die Seitenzahl, die aus dem FlowDocument angezeigt werden soll.")]
        [Browsable(true)]
        public Int32 PageNumber
        {
            get { return (Int32)this.GetValue(PageNumberProperty); }
            set { this.SetValue(PageNumberProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so PageNumber defaults to 0.
        /// </summary>
        public static readonly DependencyProperty PageNumberProperty =
            DependencyProperty.Register("PageNumber", typeof(Int32), typeof(SiCFlowDocumentViewerItem));

        #endregion PageNumber property

        #region Constructor
        public SiCFlowDocumentViewerItem()
            : base()
        {
        }

        static SiCFlowDocumentViewerItem()
        {
            // Makes the theme style keyed to this type apply to every page item.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCFlowDocumentViewerItem), new FrameworkPropertyMetadata(typeof(SiCFlowDocumentViewerItem)));
        }
        #endregion Constructor
    }
}
