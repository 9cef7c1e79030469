/*
 * Backs a dialog for adding, changing or removing a hyperlink, starting from the context values
 * passed in. The constructor seeds the text and address fields. Each address change re-runs
 * validation, which works out the link operation, parses the address into a URI, sets or clears
 * the address error and enables or disables OK. GetState then packages the inputs when no errors
 * are recorded.
 */
using System;
using System.IO;
using System.Windows;
using JetBrains.Annotations;
using Valbeza.Controls.Core;
using Valbeza.IO;
using Valbeza.Wpf;
using static Valbeza.Controls.Text.RichTextWithEmbeddedItem;

namespace Valbeza.Controls.Text
{
  public class HyperlinkDialogViewModel : ViewModelBaseWithDataErrors
  {
    private readonly HyperlinkContextValues _hyperlinkContextValues;

    private string _userInputAddress;
    private string _userInputText;
    private bool _isOkButtonEnabled;

    public HyperlinkDialogViewModel(
        [NotNull] HyperlinkContextValues hyperlinkContextValues)
        : base(ResourceProvider<HyperlinkDialogErrorsResourceDictionary>.Instance)
    {
      _hyperlinkContextValues = hyperlinkContextValues;
      // Text is seeded only when it is editable, because the UserInputText setter asserts and
      // refuses changes otherwise.
      if (UserCanModifyText)
      {
        UserInputText = ContextText;
      }
      // Setting the address here runs validation, so the operation, error and OK state are ready
      // once the dialog opens; a null context address becomes empty.
      UserInputAddress = ContextLinkAddress ?? string.Empty;
    }

    public bool UserCanModifyText
    {
      get { return _hyperlinkContextValues.UserCanModifyText; }
    }

    public string ContextText
    {
      get { return _hyperlinkContextValues.ContextText; }
    }

    private string ContextLinkAddress
    {
      get { return _hyperlinkContextValues.ContextLinkAddress; }
    }

    public string UserInputAddress
    {
      get { return _userInputAddress; }
      set
      {
        if (_userInputAddress == value) return;

        _userInputAddress = value;
        
        ValidateDialogInputsState();
        
        OnPropertyChanged("UserInputAddress");
      }
    }

    public string UserInputText
    {
      get { return _userInputText; }
      set
      {
        // Unchanged values and non-editable selections leave the field and notifications
        // untouched.
        if (_userInputText == value || DebugTools.DevAssert(UserCanModifyText, "In case of non-editable selection the text could not be set").Failed) return;

        _userInputText = value;
        OnPropertyChanged("UserInputText");
      }
    }

    public LinkEditOperation PerformedLinkEditOperation { get; private set; }

    /// <summary>
    /// The returned flag is true when the address could not be turned into a URI; an empty address
    /// yields a null URI and false.
    /// </summary>
    public bool TryCreateUriFromAddress(out Uri resultUri)
    {
      bool resultCreationSucceded;

      try
      {
        // Known URI forms are tried first; anything else is parsed as relative or absolute.
        resultUri = UserInputAddress.IsNullOrEmpty()
                    ? null
                    : (UrlUtils.TryCreateKnownUri(UserInputAddress, out resultUri) == true
                       ? resultUri
                       : new Uri(UserInputAddress, UriKind.RelativeOrAbsolute));
        resultCreationSucceded = false;
      }
      catch (ArgumentException)
      {
        resultCreationSucceded = true;
        resultUri = null;
        DebugTools.FailAssertion();
      }
      catch (UriFormatException)
      {
        resultCreationSucceded = true;
        resultUri = null;
      }
      
      // Relative and file URIs are also checked as file paths, so invalid path characters or an
      // overlong path count as a failure.
      if (resultUri != null
          && (resultUri.IsAbsoluteUri == false || resultUri.IsFile))
      {
        try
        {
          Path.GetDirectoryName(UserInputAddress);
        }
        catch (ArgumentException)
        {
          resultCreationSucceded = true;
          resultUri = null;
        }
        catch (PathTooLongException)
        {
          resultCreationSucceded = true;
          resultUri = null;
        }
      }

      return resultCreationSucceded;
    }

    private Uri UserInputUri { get; set; }

    public bool IsOkButtonEnabled
    {
      get { return _isOkButtonEnabled; }
      set
      {
        if (_isOkButtonEnabled == value) return;
        _isOkButtonEnabled = value;
        OnPropertyChanged("IsOkButtonEnabled");
      }
    }

    /// <summary>
    /// With errors recorded, the default state is returned.
    /// </summary>
    public HyperlinkEditState GetState()
    {
      if (HasErrors == false)
      {
        // When text is editable but left empty, the address also serves as the display text; the
        // third argument is true only when editable text differs from the original.
        return new HyperlinkEditState(
          PerformedLinkEditOperation,
          (UserInputText.IsNullOrEmpty() && UserCanModifyText == true /*we want to take input address in this case*/)
            ? UserInputAddress
            : UserInputText,
          UserCanModifyText == true && UserInputText != ContextText,
          UserInputUri);
      }

      return default(HyperlinkEditState);
    }

    /// <summary>
    /// Example: an existing link with the address cleared gives Remove, and no link with an empty
    /// address gives DoNothing.
    /// </summary>
    public void UpdatePerformedLinkOperation()
    {
      PerformedLinkEditOperation =
        (ContextLinkAddress.IsNullOrEmpty()
         ? (UserInputAddress.IsNullOrEmpty()
            ? LinkEditOperation.DoNothing
            : LinkEditOperation.Add)
         : (UserInputAddress.IsNullOrEmpty()
            ? LinkEditOperation.Remove
            : LinkEditOperation.Update));
    }

    private void ValidateDialogInputsState()
    {
      // The operation must be updated first, because the OK button state below reads it.
      UpdatePerformedLinkOperation();
      
      bool hasUriCreationError;
      Uri result;
      hasUriCreationError = TryCreateUriFromAddress(out result);
      UserInputUri = result;
      
      if(hasUriCreationError)
      {
        SetError("UserInputAddress", "InvalidUriSintaxKey");
      }
      else
      {
        RemoveAllErrorsForProperty("UserInputAddress");
      }

      IsOkButtonEnabled =
        hasUriCreationError == false && PerformedLinkEditOperation != LinkEditOperation.DoNothing;
    }
  }
}
