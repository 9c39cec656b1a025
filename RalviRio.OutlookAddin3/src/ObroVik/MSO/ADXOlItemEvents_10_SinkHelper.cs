/*
 * Receives Outlook item events through explicit IOutlookItemEvents_10 members and forwards each
 * one to the matching Process* method of the inherited ADXOutlookItemEvents wrapper. Every handler
 * follows one pattern: it calls the wrapper inside try, and passes any exception to
 * module.DoError, wrapped by ADXExternalException.Wrap, instead of rethrowing it. Events that hand
 * over COM objects give each object argument to Globals.ReleaseComObject in finally. Cancelable
 * events build a fresh ADXCancelEventArgs, let the wrapper set Cancel, and copy the result back
 * into the ref parameter. GetGUID overrides the base class member to supply an interface ID
 * string.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.MSO
{
  //events from Outlook
  [ClassInterface(ClassInterfaceType.None)]
  [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Can be so")]
  [SuppressMessage("Microsoft.Design", "CA1064:ExceptionsShouldBePublic", Justification = "Can be so")]
  [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "Can be so")]
  public sealed class ADXOlItemEvents_10_SinkHelper : ADXOlItemEvents_BaseLogic, IOutlookItemEvents_10
  {
    /// <summary>
    /// Internal, so only code in this assembly creates the sink; module and wrapper go straight to
    /// the base class and become the inherited members that every handler below uses.
    /// </summary>
    internal ADXOlItemEvents_10_SinkHelper(ADXAddinModule module, ADXOutlookItemEvents wrapper)
      : base(module, wrapper)
    {
    }

    /// <summary>
    /// The finalizer calls the inherited Dispose, so a sink that was never disposed still runs the
    /// base class cleanup.
    /// </summary>
    ~ADXOlItemEvents_10_SinkHelper()
    {
      Dispose();
    }
    #region implementation Outlook item events
    // ADXOlItemEvents_10_SinkHelper ------------------------------
    protected override string GetGUID()
    {
      // The ID is returned as a string, so a malformed value would only show up where the string
      // is parsed, not at compile time.
      return "0006302B-0000-0000-C000-000000000046";
    }

    void IOutlookItemEvents_10.AttachmentAdd(object attachment)
    {
      try
      {
        wrapper.ProcessAttachmentAdd(attachment);
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        // This runs in finally, so the attachment reaches Globals.ReleaseComObject whether the
        // wrapper returns normally or throws.
        Globals.ReleaseComObject(attachment);
      }
    }

    void IOutlookItemEvents_10.AttachmentRead(object attachment)
    {
      try
      {
        wrapper.ProcessAttachmentRead(attachment);
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        Globals.ReleaseComObject(attachment);
      }
    }

    void IOutlookItemEvents_10.BeforeAttachmentSave(object attachment, ref bool cancel)
    {
      try
      {
        // Each event gets a new ADXCancelEventArgs. cancel is assigned only after the wrapper
        // returns, so if the wrapper throws, cancel keeps the value the caller passed in.
        var e = new ADXCancelEventArgs();
        wrapper.ProcessBeforeAttachmentSave(attachment, e);
        cancel = e.Cancel;
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        Globals.ReleaseComObject(attachment);
      }
    }

    /// <summary>
    /// This event carries no COM object, so only the cancel flag is passed back and there is no
    /// finally block.
    /// </summary>
    void IOutlookItemEvents_10.BeforeCheckNames(ref bool cancel)
    {
      try
      {
        var e = new ADXCancelEventArgs();
        wrapper.ProcessBeforeCheckNames(e);
        cancel = e.Cancel;
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    void IOutlookItemEvents_10.Close(ref bool cancel)
    {
      try
      {
        var e = new ADXCancelEventArgs();
        // Same cancel round trip as above; for example, if the wrapper sets e.Cancel to true, the
        // caller receives cancel as true.
        wrapper.ProcessClose(e);
        cancel = e.Cancel;
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    /// <summary>
    /// action and response are both released in finally, in that order; if the first release call
    /// throws, the second is skipped.
    /// </summary>
    void IOutlookItemEvents_10.CustomAction(object action, object response, ref bool cancel)
    {
      try
      {
        var e = new ADXCancelEventArgs();
        wrapper.ProcessCustomAction(action, response, e);
        cancel = e.Cancel;
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        Globals.ReleaseComObject(action);
        Globals.ReleaseComObject(response);
      }
    }

    /// <summary>
    /// The property name is a plain string, so nothing needs releasing here.
    /// </summary>
    void IOutlookItemEvents_10.CustomPropertyChange(string name)
    {
      try
      {
        wrapper.ProcessCustomPropertyChange(name);
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    /// <summary>
    /// Follows the same pattern as Reply below: cancel is copied back on success and the forward
    /// object is released in finally.
    /// </summary>
    void IOutlookItemEvents_10.Forward(object forward, ref bool cancel)
    {
      try
      {
        var e = new ADXCancelEventArgs();
        wrapper.ProcessForward(forward, e);
        cancel = e.Cancel;
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        Globals.ReleaseComObject(forward);
      }
    }

    /// <summary>
    /// No object argument, so only the cancel flag is passed back.
    /// </summary>
    void IOutlookItemEvents_10.Open(ref bool cancel)
    {
      try
      {
        var e = new ADXCancelEventArgs();
        wrapper.ProcessOpen(e);
        cancel = e.Cancel;
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    /// <summary>
    /// PropertyChange and Read carry no COM objects, so these handlers only wrap the call with
    /// error reporting.
    /// </summary>
    void IOutlookItemEvents_10.PropertyChange(string name)
    {
      try
      {
        wrapper.ProcessPropertyChange(name);
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    void IOutlookItemEvents_10.Read()
    {
      try
      {
        wrapper.ProcessRead();
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    /// <summary>
    /// Reply and ReplyAll share this shape: the response object goes to the wrapper together with
    /// the cancel args, and it is released in finally even when the wrapper throws.
    /// </summary>
    void IOutlookItemEvents_10.Reply(object response, ref bool cancel)
    {
      try
      {
        var e = new ADXCancelEventArgs();
        wrapper.ProcessReply(response, e);
        cancel = e.Cancel;
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        Globals.ReleaseComObject(response);
      }
    }

    void IOutlookItemEvents_10.ReplyAll(object response, ref bool cancel)
    {
      try
      {
        var e = new ADXCancelEventArgs();
        wrapper.ProcessReplyAll(response, e);
        cancel = e.Cancel;
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        Globals.ReleaseComObject(response);
      }
    }

    /// <summary>
    /// Send and Write copy only the cancel flag back; with no object argument, there is no finally
    /// block.
    /// </summary>
    void IOutlookItemEvents_10.Send(ref bool cancel)
    {
      try
      {
        var e = new ADXCancelEventArgs();
        wrapper.ProcessSend(e);
        cancel = e.Cancel;
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    void IOutlookItemEvents_10.Write(ref bool cancel)
    {
      try
      {
        var e = new ADXCancelEventArgs();
        wrapper.ProcessWrite(e);
        cancel = e.Cancel;
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    /// <summary>
    /// item is released in finally; cancel is copied back only when the wrapper returns normally.
    /// </summary>
    void IOutlookItemEvents_10.BeforeDelete(object item, ref bool cancel)
    {
      try
      {
        var e = new ADXCancelEventArgs();
        wrapper.ProcessBeforeDelete(item, e);
        cancel = e.Cancel;
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        Globals.ReleaseComObject(item);
      }
    }

    /// <summary>
    /// Not cancelable, so no ADXCancelEventArgs is built; the attachment is still released in
    /// finally.
    /// </summary>
    void IOutlookItemEvents_10.AttachmentRemove(object attachment)
    {
      try
      {
        wrapper.ProcessAttachmentRemove(attachment);
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        Globals.ReleaseComObject(attachment);
      }
    }

    /// <summary>
    /// The BeforeAttachment* handlers below all combine both steps: the cancel value is copied back
    /// on success, and the attachment is released in finally.
    /// </summary>
    void IOutlookItemEvents_10.BeforeAttachmentAdd(object attachment, ref bool cancel)
    {
      try
      {
        var e = new ADXCancelEventArgs();
        wrapper.ProcessBeforeAttachmentAdd(attachment, e);
        cancel = e.Cancel;
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        Globals.ReleaseComObject(attachment);
      }
    }

    void IOutlookItemEvents_10.BeforeAttachmentPreview(object attachment, ref bool cancel)
    {
      try
      {
        var e = new ADXCancelEventArgs();
        wrapper.ProcessBeforeAttachmentPreview(attachment, e);
        cancel = e.Cancel;
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        Globals.ReleaseComObject(attachment);
      }
    }

    void IOutlookItemEvents_10.BeforeAttachmentRead(object attachment, ref bool cancel)
    {
      try
      {
        var e = new ADXCancelEventArgs();
        wrapper.ProcessBeforeAttachmentRead(attachment, e);
        cancel = e.Cancel;
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        Globals.ReleaseComObject(attachment);
      }
    }

    void IOutlookItemEvents_10.BeforeAttachmentWriteToTempFile(object attachment, ref bool cancel)
    {
      try
      {
        var e = new ADXCancelEventArgs();
        wrapper.ProcessBeforeAttachmentWriteToTempFile(attachment, e);
        cancel = e.Cancel;
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        Globals.ReleaseComObject(attachment);
      }
    }

    /// <summary>
    /// No arguments and nothing to cancel, so only error reporting surrounds the call.
    /// </summary>
    void IOutlookItemEvents_10.Unload()
    {
      try
      {
        wrapper.ProcessUnload();
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    /// <summary>
    /// Cancelable, but with no object argument, so there is no finally block.
    /// </summary>
    void IOutlookItemEvents_10.BeforeAutoSave(ref bool cancel)
    {
      try
      {
        var e = new ADXCancelEventArgs();
        wrapper.ProcessBeforeAutoSave(e);
        cancel = e.Cancel;
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    /// <summary>
    /// BeforeRead and AfterWrite take no arguments; their handlers only forward the call and report
    /// errors.
    /// </summary>
    void IOutlookItemEvents_10.BeforeRead()
    {
      try
      {
        wrapper.ProcessBeforeRead();
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    void IOutlookItemEvents_10.AfterWrite()
    {
      try
      {
        wrapper.ProcessAfterWrite();
      }
      catch (Exception ex)
      {
        module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    #endregion
  }
}
