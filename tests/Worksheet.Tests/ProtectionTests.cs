/*
 * Tests the undoable protect and unprotect commands and a warning and a refusal when protecting.
 * They run against an in-memory model that stores whatever protection it is given. Each test
 * switches the shared command buffer first, so undo and redo see only that test's commands.
 */
using System;
using System.Collections.Generic;
using Valbeza;
using Valbeza.Controls.Core.Protection;
using Valbeza.Undo;
using Xunit;

namespace Worksheet.Tests
{
    /// <summary>
    /// A protectable region's model: it keeps the protection it is given.
    /// </summary>
    internal class ProtectableModel : IProtectableModel
    {
        public ProtectionData ProtectionData { get; private set; }

        public bool HasOpenDescendantOleObjects { get; set; }

        public bool IsCollapsed { get; set; }

        public void SetProtection(ProtectionData protectionData, Version formatVersion = null)
        {
            ProtectionData = protectionData;
        }

        public void RemoveProtection()
        {
            ProtectionData = null;
        }
    }

    public class ProtectionTests
    {
        public ProtectionTests()
        {
            // xUnit creates a new instance of this class for every test, so each test switches the
            // buffer to its own object before running.
            CommandBuffer.SwitchBuffer(this);
        }

        /// <summary>
        /// The collapse is wrapped in an undoable command so undoing the protection also restores
        /// IsCollapsed. The final undo and redo in the first test check exactly that.
        /// </summary>
        private static Action CollapseAsCommand(ProtectableModel model)
        {
            return () => CommandBuffer.Execute(new UndoableCommand("Collapse",
                () => { model.IsCollapsed = true; return true; },
                () => model.IsCollapsed = false));
        }

        [Fact]
        public void ProtectingAndUnprotectingARegionUndoAndRedo()
        {
            var model = new ProtectableModel();
            var state = new ProtectionDialogState { IsDisplayStateLocked = true, ShowTimeStamp = true, Password = string.Empty };

            CommandBuffer.Execute(new ProtectCommand(model, state, CollapseAsCommand(model), message => { }));

            var protection = model.ProtectionData;
            Assert.True(model.IsCollapsed);
            Assert.True(protection.ProtectionLevel().IsActivationProtected());
            Assert.True(protection.ProtectionLevel().IsDisplayStateProtected());
            Assert.False(protection.ProtectionLevel().IsSelectionProtected());
            Assert.False(protection.HasPassword);
            Assert.True(protection.ShowTimestamp && protection.Timestamp.HasValue);

            CommandBuffer.Execute(new UnProtectCommand(model, message => { }));
            Assert.Null(model.ProtectionData);
            // A null ProtectionData is expected to report as unprotected rather than fail.
            Assert.False(model.ProtectionData.ProtectionLevel().IsProtected());

            // The first undo reverts the unprotect and must restore the very same ProtectionData
            // instance, not a copy.
            CommandBuffer.Undo();
            Assert.Same(protection, model.ProtectionData);

            CommandBuffer.Undo();
            Assert.Null(model.ProtectionData);
            Assert.False(model.IsCollapsed);

            CommandBuffer.Redo();
            Assert.Same(protection, model.ProtectionData);
            Assert.True(model.IsCollapsed);
        }

        [Fact]
        public void ProtectingOverOpenOleObjectsWarns()
        {
            var model = new ProtectableModel { HasOpenDescendantOleObjects = true };
            var warnings = new List<string>();

            // Do is called directly, bypassing the buffer, and no collapse action is passed. The
            // warning reaches the caller only through the callback.
            new ProtectCommand(model, new ProtectionDialogState(), null, warnings.Add).Do();

            Assert.Equal(new[] { "ActiveOleWarningMessage" }, warnings);
            Assert.Equal(ProtectionLevel.Default, model.ProtectionData.ProtectionLevel());
        }

        [Fact]
        public void APasswordNeedsAnEncryptor()
        {
            var model = new ProtectableModel();

            // A password without an encryptor is rejected in the constructor, before the model is
            // touched.
            Assert.Throws<InvalidOperationException>(() => new ProtectCommand(model, new ProtectionDialogState { Password = "secret" }, null, message => { }));
            Assert.Null(model.ProtectionData);
        }
    }
}
