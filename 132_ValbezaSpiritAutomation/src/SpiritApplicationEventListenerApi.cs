/*
 * Records events raised by a SpiritMainWindow so that automation can inspect them afterwards. The
 * constructor subscribes a handler to each of eight window events. Each handler packs that event's
 * arguments into a parameter list and appends a SpiritApplicationEventData to FiredEventList in
 * arrival order. Reset empties the recorded list, and Dispose unsubscribes the same eight
 * handlers. ReactOnEventOnce lets a caller queue data that a handler consumes the next time its
 * event fires; only the before-save input/output states event accepts such data.
 */
using System;
using System.Collections.Generic;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.IO;
using Spirit;

namespace Valbeza.SpiritAutomation
{
    public class SpiritApplicationEventListenerApi : IDisposable
    {
        /// <summary>
        /// Window whose events are subscribed in the constructor and unsubscribed in Dispose.
        /// </summary>
        private readonly SpiritMainWindow _spiritMainWindow;
        /// <summary>
        /// Grows with every handled event until Reset clears it.
        /// </summary>
        private readonly List<SpiritApplicationEventData> _firedEventList;
        /// <summary>
        /// One-shot data keyed by event name, added by ReactOnEventOnce and removed by the handler
        /// that uses it.
        /// </summary>
        private readonly Dictionary<SpiritApplicationEventNames, object> _eventMockData;

        public SpiritApplicationEventListenerApi(SpiritMainWindow spiritMainWindow)
        {
            _spiritMainWindow = spiritMainWindow;
            _firedEventList = new List<SpiritApplicationEventData>();
            _eventMockData = new Dictionary<SpiritApplicationEventNames, object>();

            _spiritMainWindow.DocumentSaved += HandleDocumentSaved;
            _spiritMainWindow.DocumentRenamed += HandleDocumentRenamed;
            _spiritMainWindow.DocumentModified += HandleDocumentModified;
            _spiritMainWindow.DocumentClosed += HandleDocumentClosed;
            _spiritMainWindow.DocumentInputsOutputsSelected += HandleDocumentInputsOutputsSelected;
            _spiritMainWindow.DocumentInputsOutputsStatesGeneratedWhenSave +=
                HandleInputsOutputsStatesGeneratedWhenSave;

            _spiritMainWindow.DocumentInputsOutputsStatesGeneratingBeforeSave +=
                HandleInputsOutputsStatesGeneratingBeforeSave;

            _spiritMainWindow.RequestToUpdateInputs += HandleRequestToUpdateInputs;
        }

        /// <summary>
        /// Returns the live list itself, so callers see later events and are affected by Reset.
        /// </summary>
        public IList<SpiritApplicationEventData> FiredEventList
        {
            get { return _firedEventList; }
        }

        /// <summary>
        /// Clears recorded events only; data queued by ReactOnEventOnce stays pending.
        /// </summary>
        public void Reset()
        {
            _firedEventList.Clear();
        }

        private void HandleDocumentSaved(IEngineeringDocument document)
        {
            // Parameters: file path only.
            List<object> parameters = new List<object> { document.FilePath };
            _firedEventList.Add(new SpiritApplicationEventData(SpiritApplicationEventNames.OnDocumentSaved, parameters));
        }

        private void HandleDocumentClosed(string filePath, string docName)
        {
            // Parameters: file path, then document name.
            List<object> parameters = new List<object> { filePath, docName };
            _firedEventList.Add(new SpiritApplicationEventData(SpiritApplicationEventNames.OnDocumentClosed, parameters));
        }

        private void HandleDocumentModified(IEngineeringDocument document)
        {
            // Parameters: file path, document name, then the dirty flag.
            List<object> parameters = new List<object> { document.FilePath, document.DocumentName, document.IsDirty };
            _firedEventList.Add(new SpiritApplicationEventData(SpiritApplicationEventNames.OnDocumentModified, parameters));
        }

        private void HandleDocumentRenamed(string oldFilePath, string newFilePath, string oldDocName, string newDocName)
        {
            // Parameters: old path, new path, old name, new name.
            List<object> parameters = new List<object> { oldFilePath, newFilePath, oldDocName, newDocName };
            _firedEventList.Add(new SpiritApplicationEventData(SpiritApplicationEventNames.OnDocumentRenamed, parameters));
        }

        private void HandleDocumentInputsOutputsSelected(IEngineeringDocument document, List<string> inputs, List<string> outputs)
        {
            // Parameters: file path, document name, input names, output names.
            List<object> parameters = new List<object> { document.FilePath, document.DocumentName, inputs, outputs };
            _firedEventList.Add(new SpiritApplicationEventData(SpiritApplicationEventNames.OnDocumentInputsOutputsSelected, parameters));
        }

        /// <summary>
        /// The conflicts argument is not recorded. The states are wrapped in InputsOutputsStatesApi
        /// so that readers of the list get the automation view.
        /// </summary>
        private void HandleInputsOutputsStatesGeneratedWhenSave(IEngineeringDocument document,
            IInputOutputItemsStates states, IInputOutputItemsConflicts conflicts)
        {
            List<object> parameters = new List<object>
            {
                document.FilePath,
                new InputsOutputsStatesApi(new AutomationSpiritInputsOutputsStates(states))
            };
            _firedEventList.Add(new SpiritApplicationEventData(SpiritApplicationEventNames.OnDocumentInputsOutputsStatesGeneratedWhenSave, parameters));
        }

        /// <summary>
        /// Queues data for the next firing of eventName. The type is checked for each event before
        /// storing, so a wrong type throws ArgumentException and nothing is queued, and unsupported
        /// events throw in the default branch. Dictionary.Add throws if data for the same event is
        /// still pending, so at most one entry exists per event.
        /// </summary>
        public void ReactOnEventOnce(SpiritApplicationEventNames eventName, object data)
        {
            switch (eventName)
            {
                case SpiritApplicationEventNames.OnDocumentInputsOutputsStatesGeneratingBeforeSave:
                    if (!(data is IInputOutputItemsConflicts))
                    {
                        throw new ArgumentException(
                            $"argument for {SpiritApplicationEventNames.OnDocumentInputsOutputsStatesGeneratingBeforeSave} event should mach {typeof(IInputOutputItemsConflicts)} type");
                    }

                    break;

                default:
                    throw new ArgumentException($"{eventName} event isn't supported. To add support, add relevant case for switch statement and add proper handling in relevant handle method. See 'HandleInputsOutputsStatesGeneratingBeforeSave' as example");
            }
            _eventMockData.Add(eventName, data);
        }

        private void HandleInputsOutputsStatesGeneratingBeforeSave(IEngineeringDocument document,
            IInputOutputItemsStates states, IInputOutputItemsConflicts conflicts)
        {
            // If data was queued, its conflicts are appended to the event's conflicts and the
            // entry is removed. The data therefore applies to one save only; later saves are
            // recorded without the extra conflicts.
            if (_eventMockData.TryGetValue(SpiritApplicationEventNames.OnDocumentInputsOutputsStatesGeneratingBeforeSave, out object mockData))
            {
                // The cast cannot fail, because ReactOnEventOnce stores only
                // IInputOutputItemsConflicts under this key.
                conflicts.AppendLists((IInputOutputItemsConflicts)mockData);
                _eventMockData.Remove(SpiritApplicationEventNames.OnDocumentInputsOutputsStatesGeneratingBeforeSave);
            }

            List<object> parameters = new List<object>
            {
                document.FilePath,
                new InputsOutputsStatesApi(new AutomationSpiritInputsOutputsStates(states))
            };
            _firedEventList.Add(new SpiritApplicationEventData(SpiritApplicationEventNames.OnDocumentInputsOutputsStatesGeneratingBeforeSave, parameters));
        }

        /// <summary>
        /// The setter is not used; only the file path is recorded.
        /// </summary>
        private void HandleRequestToUpdateInputs(IEngineeringDocument document, IValuesSetter setter)
        {
            List<object> parameters = new List<object> { document.FilePath };
            _firedEventList.Add(new SpiritApplicationEventData(SpiritApplicationEventNames.OnDocumentRequestToUpdateInputs, parameters));
        }

        /// <summary>
        /// Removes exactly the handlers added in the constructor; recorded events remain in
        /// FiredEventList.
        /// </summary>
        public void Dispose()
        {
            _spiritMainWindow.DocumentSaved -= HandleDocumentSaved;
            _spiritMainWindow.DocumentRenamed -= HandleDocumentRenamed;
            _spiritMainWindow.DocumentModified -= HandleDocumentModified;
            _spiritMainWindow.DocumentClosed -= HandleDocumentClosed;
            _spiritMainWindow.DocumentInputsOutputsSelected -= HandleDocumentInputsOutputsSelected;
            _spiritMainWindow.DocumentInputsOutputsStatesGeneratedWhenSave -=
                HandleInputsOutputsStatesGeneratedWhenSave;

            _spiritMainWindow.DocumentInputsOutputsStatesGeneratingBeforeSave -=
                HandleInputsOutputsStatesGeneratingBeforeSave;

            _spiritMainWindow.RequestToUpdateInputs -= HandleRequestToUpdateInputs;
        }
    }
}
