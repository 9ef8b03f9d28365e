/*
 * User control around a RichTextBox that edits a string in which variables are written between
 * asterisks, showing each variable as a shaded inline chip. Text and the document stay in sync
 * both ways. Edits in the rich box are turned back into Text, and setting Text rebuilds the
 * document. Two flags stop either direction from triggering the other. TextChanged fires on every
 * Text change, whatever its source.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace FileJugglerControls
{
    public partial class VariableTextBox : UserControl
    {
        public delegate void VariableTextBoxTextChangedEventHandler(object sender);

        /// <summary>
        /// Set while Text is rebuilding the document, so the rich box's TextChanged does not write
        /// back.
        /// </summary>
        private bool textPropertyUpdating;
        /// <summary>
        /// Set while the rich box is writing Text, so TextPropertyChanged does not rebuild the
        /// document under the user's cursor.
        /// </summary>
        private bool innerRichTextBoxUpdating;

        private static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(VariableTextBox), new FrameworkPropertyMetadata("", TextPropertyChanged)
            {
                BindsTwoWayByDefault = true
            });

        public VariableTextBox()
        {
            InitializeComponent();
            InnerRichTextBox.TextChanged += InnerRichTextBoxOnTextChanged;
        }

        public Thickness RichTextBoxPadding
        {
            get { return InnerRichTextBox.Padding; }
            set { InnerRichTextBox.Padding = value; }
        }

        private void InnerRichTextBoxOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            // Serializes the document, turning each chip into *name*, and stores it in Text.
            if (!textPropertyUpdating)
            {
                innerRichTextBoxUpdating = true;
                SetValue(TextProperty, GetTextFromFlowDocument(InnerRichTextBox.Document));
                innerRichTextBoxUpdating = false;
            }

            // 1000 pixels extra are needed, otherwise the text wraps 
            InnerRichTextBox.Document.PageWidth = InnerRichTextBox.ActualWidth + 1000;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Rebuilds the document unless the change came from the rich box, and moves the caret to
        /// the end. The event is raised in both cases.
        /// </summary>
        private static void TextPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var variableTextbox = (VariableTextBox)obj;

            if (!variableTextbox.innerRichTextBoxUpdating)
            {
                variableTextbox.textPropertyUpdating = true;

                var newText = (string)e.NewValue;
                var flowDocumentFromText = GetFlowDocumentFromText(newText);

                variableTextbox.InnerRichTextBox.Document = flowDocumentFromText;
                variableTextbox.InnerRichTextBox.CaretPosition = variableTextbox.InnerRichTextBox.CaretPosition.DocumentEnd;

                variableTextbox.textPropertyUpdating = false;
            }

            if (variableTextbox.TextChanged != null)
                variableTextbox.TextChanged(variableTextbox);
        }

        public event VariableTextBoxTextChangedEventHandler TextChanged;

        public bool IsFocused { get { return InnerRichTextBox.IsFocused; } }

        /// <summary>
        /// Focuses the rich box first so the caret reflects where the user is, then inserts the
        /// chip at the next insertion position.
        /// </summary>
        public void InsertVariable(string variableName)
        {
            if (!InnerRichTextBox.IsFocused)
                InnerRichTextBox.Focus();

            var caretPosition = InnerRichTextBox.CaretPosition.GetInsertionPosition(LogicalDirection.Forward);

            InsertVariableInFlowDoc(caretPosition, variableName);
        }


        /// <summary>
        /// Splitting on '*' leaves plain text at even indexes and variable names at odd ones.
        /// "C:\*Year*\x" gives "C:\", "Year" and "\x", which become a run, a chip and a run. With
        /// an odd number of asterisks, as in "a*b", the text after the last one still becomes a
        /// chip. Null or empty text gives an empty document.
        /// </summary>
        private static FlowDocument GetFlowDocumentFromText(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                var paragraph = new Paragraph();

                var frags = text.Split('*');

                for (var i = 0; i < frags.Length; i++)
                {
                    // else variable name
                    if (i % 2 == 0)
                    {
                        paragraph.Inlines.Add(new Run(frags[i]));
                    }
                    else
                    {
                        InsertVariableInFlowDoc(paragraph.ContentEnd, frags[i]);
                    }
                }

                return new FlowDocument(paragraph);
            }

            return new FlowDocument();
        }

        /// <summary>
        /// Walks the document from one context position to the next. Text runs are appended as they
        /// are. An embedded element counts only if it is an InlineUIContainer holding a Border
        /// around a TextBlock, and it is written as the TextBlock's text between asterisks. This is
        /// the reverse of GetFlowDocumentFromText.
        /// </summary>
        private static string GetTextFromFlowDocument(FlowDocument flowDocument)
        {
            var result = "";
            var p = flowDocument.ContentStart;
            var end = flowDocument.ContentEnd;

            while (p != null)
            {
                if (p.CompareTo(end) >= 0)
                    break;

                var contextType = p.GetPointerContext(LogicalDirection.Forward);

                if (contextType == TextPointerContext.Text)
                    result += p.GetTextInRun(LogicalDirection.Forward);

                if (contextType == TextPointerContext.EmbeddedElement &&
                          p.Parent.GetType() == typeof(InlineUIContainer))
                {

                    var container = (InlineUIContainer)p.Parent;
                    if (container.Child.GetType() == typeof(Border))
                    {
                        var border = (Border)container.Child;
                        if (border.Child.GetType() == typeof(TextBlock))
                        {
                            var textBlock = (TextBlock)border.Child;
                            result += "*" + textBlock.Text + "*";
                        }
                    }
                }

                p = p.GetNextContextPosition(LogicalDirection.Forward);
            }

            return result;
        }

        /// <summary>
        /// Builds a light-blue chip from a Border around a TextBlock. GetTextFromFlowDocument only
        /// recognises this exact shape as a variable.
        /// </summary>
        private static void InsertVariableInFlowDoc(TextPointer pointer, string variableName)
        {
            var variableVisual = new Border
            { 
                Background = new SolidColorBrush(Color.FromArgb(255, 150, 182, 255)),
                Child = new TextBlock {Text = variableName},
                Padding = new Thickness(3, 0, 3, 0)
            };

            // The constructor inserts the container at the pointer.
            new InlineUIContainer(variableVisual, pointer) { BaselineAlignment = BaselineAlignment.TextBottom };
        }
    }
}
