/*
 * Declares two dispatch-only COM event interfaces that a class implements and hands to the COM
 * side, which then calls each method by its DispId through IDispatch, so the numbers, not the
 * names or member order, pick the handler. The second interface repeats the thirteen events of the
 * first with identical ids and signatures and adds eleven more. Arguments arrive as untyped
 * objects, and ref parameters let a handler pass a value back to the caller.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO {
   /// <summary>
   /// The Guid is the interface identifier the COM side asks for; InterfaceIsIDispatch means calls
   /// reach these methods by dispatch id rather than through a vtable, so only the DispId values
   /// tie each event to its method.
   /// </summary>
   [ComVisible(false)]
   [ComImport]
   [Guid("000209FE-0000-0000-C000-000000000046")]
   [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
   public interface IWordApplicationEvents2 {
      [DispId(1)]
      void Startup();

      [DispId(2)]
      void Quit();

      [DispId(3)]
      void DocumentChange();

      [DispId(4)]
      void DocumentOpen(object doc);

      [DispId(6)]
      void DocumentBeforeClose(object doc, ref bool cancel);

      [DispId(7)]
      void DocumentBeforePrint(object doc, ref bool cancel);

      /// <summary>
      /// saveAsUI and cancel are both by reference, so a handler may change either value before
      /// returning and the caller reads it back.
      /// </summary>
      [DispId(8)]
      void DocumentBeforeSave(object doc, ref bool saveAsUI, ref bool cancel);

      [DispId(9)]
      void NewDocument(object doc);

      [DispId(10)]
      void WindowActivate(object doc, object wn);

      [DispId(11)]
      void WindowDeactivate(object doc, object wn);

      [DispId(12)]
      void WindowSelectionChange(object sel);

      [DispId(13)]
      void WindowBeforeRightClick(object sel, ref bool cancel);

      [DispId(14)]
      void WindowBeforeDoubleClick(object sel, ref bool cancel);
   }

   /// <summary>
   /// Because the shared members match IWordApplicationEvents2 exactly, one C# class implementing
   /// both interfaces can serve each shared event with a single public method.
   /// </summary>
   [ComVisible(false)]
   [ComImport]
   [Guid("00020A00-0000-0000-C000-000000000046")]
   [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
   public interface IWordApplicationEvents3 {
      [DispId(1)]
      void Startup();

      [DispId(2)]
      void Quit();

      [DispId(3)]
      void DocumentChange();

      [DispId(4)]
      void DocumentOpen(object doc);

      [DispId(6)]
      void DocumentBeforeClose(object doc, ref bool cancel);

      [DispId(7)]
      void DocumentBeforePrint(object doc, ref bool cancel);

      [DispId(8)]
      void DocumentBeforeSave(object doc, ref bool saveAsUI, ref bool cancel);

      [DispId(9)]
      void NewDocument(object doc);

      [DispId(10)]
      void WindowActivate(object doc, object wn);

      [DispId(11)]
      void WindowDeactivate(object doc, object wn);

      [DispId(12)]
      void WindowSelectionChange(object sel);

      [DispId(13)]
      void WindowBeforeRightClick(object sel, ref bool cancel);

      [DispId(14)]
      void WindowBeforeDoubleClick(object sel, ref bool cancel);

      [DispId(15)]
      void EPostagePropertyDialog(object document);

      [DispId(16)]
      void EPostageInsert(object document);

      [DispId(17)]
      void MailMergeAfterMerge(object document, object documentResult);

      [DispId(18)]
      void MailMergeAfterRecordMerge(object document);

      [DispId(19)]
      void MailMergeBeforeMerge(object document, long startRecord, long endRecord, ref bool cancel);

      [DispId(20)]
      void MailMergeBeforeRecordMerge(object document, ref bool cancel);

      [DispId(21)]
      void MailMergeDataSourceLoad(object document);

      [DispId(22)]
      void MailMergeDataSourceValidate(object document, ref bool handled);

      [DispId(23)]
      void MailMergeWizardSendToCustom(object document);

      /// <summary>
      /// All three of fromState, toState and handled are by reference, so the handler can change
      /// any of them for the caller to read after the call.
      /// </summary>
      [DispId(24)]
      void MailMergeWizardStateChange(object document, ref int fromState, ref int toState, ref bool handled);

      [DispId(25)]
      void WindowSize(object document, object window);
   }
}
