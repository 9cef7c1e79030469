using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
	/// <summary>
	/// Factory class for creating the visual representation of a <see cref="MathNode"/>.
	/// </summary>
	internal class VisualFactory : IVisualFactory
	{
		/// <summary>
		/// Every editor and scriptable control built here shares this region, so all visuals made
		/// by one factory belong to the same math region.
		/// </summary>
		private readonly VisualMathRegionNode _region;

		public VisualFactory(VisualMathRegionNode region)
		{
			_region = region;
		}

		#region IVisualFactory Members

		public IVisualMathNode CreateEmptyEvalResult()
		{
			return new VisualEmptyResult();
		}
		
		/// <summary>
		/// Creates a visual representation of a <see cref="TextNode"/>.
		/// </summary>
		/// <returns>The visually represented Text node.</returns>
		public IVisualTextNode CreateTextNode()
		{
			return new VisualTextNode();
		}

		/// <summary>
		/// Create a <see cref="VisualNumericNode"/>.
		/// </summary>
		public IVisualTextNode CreateNumericNode()
		{
			return new VisualNumericNode();
		}

		/// <summary>
		/// Create a <see cref="VisualIdNode"/>.
		/// </summary>
		public IVisualIdNode CreateIdNode()
		{
			return new VisualIdNode();
		}

		/// <summary>
		/// Create a <see cref="VisualStringNode"/>.
		/// </summary>
		public IVisualTextNode CreateStringNode()
		{
			return new VisualStringNode();
		}

        public IVisualLimitSideNode CreateLimitSideNode()
        {
            return new VisualLimitSideNode();
        }

        /// <summary>
        /// Create a <see cref="VisualComboBoxControlNode"/>.
        /// </summary>
        public IVisualMathNode CreateComboBoxControl()
        {
          return new VisualComboBoxControlNode();
        }
    
		/// <summary>
		/// Create a <see cref="VisualInputScriptableControlNode"/>.
		/// </summary>
		public IVisualMathNode CreateInputControl(MathNode mathNode)
		{
			// The descriptor name comes from the math node itself, so the control shows the node's
			// own descriptor rather than one picked by the factory.
			return new VisualInputScriptableControlNode(mathNode.DescriptorName, mathNode, _region);
		}

		/// <summary>
		/// Creates a visual representation of an arbitrary binary operator that appears on
		/// a single line.
		/// </summary>
		/// <param name="descriptor">The MathNodeDescriptor for the new visual node.</param>
		public IVisualMathNode CreateSingleLineBinaryBase(MathNodeDescriptor descriptor)
		{
			// OperatorSymbol is read with .Value, so the descriptor must carry a symbol; a
			// descriptor without one throws here instead of producing an operator with no glyph.
			return new VisualLinearBinaryOperatorNode(new VisualSymbolNode(descriptor.OperatorSymbol.Value, descriptor.OperatorSymbolMargin));
		}

		/// <summary>
		/// Creates a visual representation of a symbol that appears on a single line and must have spaces around it.
		/// </summary>
		/// <returns>The visually represented node.</returns>
		public IVisualBinaryOperatorNode CreateInlineBinaryNode(char symbol, SymbolMargin margin)
		{
			return new VisualMultiLineAligningBinaryOperatorNode(new VisualSymbolNode(symbol, margin));
		}

		/// <summary>
		/// This is just like CreateSingleLineBinaryBase, except that the new visual node wraps (adding margins).
		/// </summary>
		public IVisualBinaryOperatorNode CreateBiLinearBinaryNode(MathNode biLinearNode)
		{
			// A node without an operator symbol yields null here, which the assertion below
			// reports in debug builds; the wrapping node is still constructed with that null.
			string symbol = biLinearNode.OperatorSymbol.HasValue ? biLinearNode.OperatorSymbol.Value.ToString() : null;

			DebugTools.AssertNotNull(symbol);
			return new VisualMultiLineWrappingBinaryOperatorNode(new VisualSymbolNode(symbol, biLinearNode.OperatorSymbolMargin));
		}

		/// <summary>
		/// Creates a visual representation of an arbitrary unary operator that appears
		/// on a single line.
		/// </summary>
		/// <param name="symbol">The character that represents the operator.</param>
		/// <param name="isPrefix">True if this is a prefix node, otherwise it's a postfix.</param>
		/// <returns>The visually represented unary operator node.</returns>
		public IVisualUnaryOperatorNode CreateInlineUnaryNode(char symbol, SymbolMargin margin, bool isPrefix)
		{
			return new VisualLinearUnaryNode(new VisualSymbolNode(symbol, margin), isPrefix);
		}

		/// <summary>
		/// Creates a visual representation of a divide operator.
		/// </summary>
		public IVisualBinaryOperatorNode CreateDivNode()
		{
			return new VisualFractionOperatorNode();
		}

		/// <summary>
		/// Creates a visual representation of an exponent operator.
		/// </summary>
		public IVisualBinaryOperatorNode CreateExponentNode()
		{
			return new VisualExponentNode();
		}

		/// <summary>
		/// Creates a visual representation of an subscript operator.
		/// </summary>
		public IVisualBinaryOperatorNode CreateSubscriptNode()
		{
			return new VisualSubscriptOperatorNode();
		}

		/// <summary>
		/// Creates a visual representation of a transpose operator.
		/// </summary>
		public IVisualUnaryOperatorNode CreateTransposeNode()
		{
			return new VisualTransposeNode();
		}

		/// <summary>
		/// Creates a visual representation of a matrix row star indicator operator.
		/// </summary>
		public IVisualBinaryOperatorNode CreateMatrixRowNode()
		{
			// Row and column star indicators share the same visual type; they differ only in the
			// content node, vertical brackets for rows and horizontal brackets for columns.
			return new VisualMatrixSuperscriptBinaryNode();
		}

		/// <summary>
		/// Creates a visual representation of a matrix column star indicator operator.
		/// </summary>
		public IVisualBinaryOperatorNode CreateMatrixColNode()
		{
			return new VisualMatrixSuperscriptBinaryNode();
		}

		/// <summary>
		/// Creates a visual representation of a matrix row star indicator operator's content.
		/// </summary>
		public IVisualOutfixNode CreateMatrixRowContentNode()
		{
			return VisualSuperscriptOutfixOperatorNode.CreateVerticalBrackets();
		}

		/// <summary>
		/// Creates a visual representation of a matrix column star indicator operator's content.
		/// </summary>
		public IVisualOutfixNode CreateMatrixColContentNode()
		{
			return VisualSuperscriptOutfixOperatorNode.CreateHorizontalBrackets();
		}

		/// <summary>
		/// Creates a visual representation of an integral operator and its characteristics.
		/// </summary>
		public IVisualMathNode CreateIntegralNode()
		{
			return new VisualIntegralOperatorNode();
		}

		/// <summary>
		/// Creates a visual representation of a derivative operator and its characteristics.
		/// </summary>
		public IVisualMathNode CreateDerivativeNode()
		{
			return new VisualDerivativeOperatorNode();
		}

		/// <summary>
		/// Creates a visual representation of a partial derivative operator and its characteristics.
		/// </summary>
		public IVisualMathNode CreatePartialDerivativeNode()
		{
			return new VisualPartialDerivativeOperatorNode();
		}

		/// <summary>
		/// Creates a visual representation of a summation operator and its characteristics.
		/// </summary>
		public IVisualMathNode CreateSummationNode()
		{
			// Summation and product share one visual class and differ only by the descriptor
			// looked up by key; the key must exist in the default table or the lookup fails.
			return new VisualRangedPrefixNode(
				DefaultDescriptorTable.Default["SUMMATION"]);
		}

		/// <summary>
		/// Creates a visual representation of a product operator and its characteristics.
		/// </summary>
		public IVisualMathNode CreateProductNode()
		{
			return new VisualRangedPrefixNode(
				DefaultDescriptorTable.Default["PRODUCT"]);
		}

		/// <summary>
		/// Creates a visual representation of a StepRange operator and its characteristics.
		/// </summary>
		public IVisualMathNode CreateStepRangeNode()
		{
			return new VisualStepRangeOperatorNode();
		}

		/// <summary>
		/// Creates a visual representation of a Vectorization node and its characteristics.
		/// </summary>
		public IVisualMathNode CreateVectorizationNode()
		{
			return new VisualVectorizationOperatorNode();
		}

        public IVisualMathNode CreateConjugateNode()
        {
            return new VisualConjugateOperatorNode();
        }

		/// <summary>
		/// Creates a visual representation of the argument comma separator symbol.
		/// </summary>
		public IVisualBinaryOperatorNode CreateArgSeparatorNode()
		{
			return new VisualLinearBinaryOperatorNode<VisualArgSeparatorSymbolNode>();
		}

		public IVisualMathNode CreateEvaluationNode()
		{
			return new VisualEvalNode();
		}

		public IVisualMathNode CreateDefinitionNode()
		{
			MathNodeDescriptor descriptor = DefaultDescriptorTable.Default["DEFINITION"];
			// The definition symbol and its margin come from the shared "DEFINITION" descriptor,
			// so changing that descriptor changes how every definition is drawn.
			return new VisualDefinitionNode(new VisualSymbolNode(descriptor.OperatorSymbol.Value, descriptor.OperatorSymbolMargin));
		}

		public IVisualMathNode CreateSymbolicEvaluationNode()
		{
			return new VisualSymbolicEvaluationNode();
		}

		public IVisualOutfixNode CreateGroupingNode()
		{
			return VisualLinearOutfixNode.CreateParens();
		}

		public IVisualOutfixNode CreateAbsoluteValueNode()
		{
			return VisualLinearOutfixNode.CreateAbsoluteValue();
		}

		public IVisualOutfixNode CreateDeterminate()
		{
			return VisualLinearOutfixNode.CreateDeterminate();
		}

		public IVisualMathNode CreateNthRootNode()
		{
			return new VisualNthRootOperatorNode();
		}


		public IVisualPlaceholderNode CreatePlaceholderNode()
		{
			return new VisualPlaceholderNode();
		}

		public IVisualApply CreateApply()
		{
			return new VisualApply();
		}

		public IVisualMatrixNode CreateMatrixNode()
		{
			return new VisualMatrixNode();

		}

		public IVisualAtomicTextLeafNode CreateCollapsedMatrixNode()
		{
			return new VisualAtomicTextLeafNode();
		}
		#endregion

		public IVisualUnaryOperatorNode CreateProgramNode()
		{
			// The flag separates a whole program block (true) from a nested body block (false);
			// both use the same visual class and editor.
			return new VisualProgramNode(true);
		}

		public IVisualUnaryOperatorNode CreateBodyNode()
		{
			return new VisualProgramNode(false);
		}

		public IVisualBinaryOperatorNode CreateWhileLoopNode()
		{
			return new VisualLoopNode("while");
		}

		public IVisualMathNode CreateForLoopNode()
		{
			return new VisualForLoopNode();
		}

		public IVisualPairNaryNode CreateIfNode()
		{
			return new VisualPairNaryNode("if", "else if", "else");
		}

		public IVisualPairNaryNode CreateIfNode(MathNode node)
		{
			// Alternate-form conditionals label their middle branches "also if" instead of "else
			// if"; the first and last labels never change.
			string elseIfText = node.IsAlternateFormPairNary ? "also if" : "else if";
			return new VisualPairNaryNode("if", elseIfText, "else");
		}

		public IVisualLeafOperatorNode CreateBreakNode()
		{
			return new VisualLeafOperatorNode("break");
		}

		public IVisualLeafOperatorNode CreateContinueNode()
		{
			return new VisualLeafOperatorNode("continue");
		}

		public IVisualUnaryOperatorNode CreateReturnNode()
		{
			// The keyword gets 4 units of space on its right and none on its left so the returned
			// expression does not touch the word.
			return new VisualLinearUnaryNode(new VisualSymbolNode("return", new SymbolMargin { Left = 0, Right = 4 }), true);
		}

		public IVisualMathNode CreateTryNode()
		{
			return new VisualTryNode();
		}

		public IVisualMathNode CreateSymKeywordStackNode()
		{
			return new VisualSymKeywordsStackNode(_region);
		}

		public IVisualMathNode CreateLimitNode()
		{
			return new VisualLimitOperatorNode();
		}

		public IVisualMathNode CreateGradientNode()
		{
			return new VisualGradientOperatorNode();
		}

		/// <summary>
		/// Creates a visual representation of a scoper editor (represents replacement Operator for MathNodes).
		/// </summary>
		public IVisualScoper CreateScopingEditor()
		{
			return new VisualScoper(_region);
		}

        public IVisualIdNodeEditor CreateIdentifierEditor(IVisualIdNode visual)
        {
            // Each editor factory below casts the interface to one concrete visual type, so it
            // only accepts visuals created by this factory; any other implementation throws
            // InvalidCastException.
            return new VisualIdentifierNodeEditor((VisualIdNode)visual, _region);
        }

        public IVisualTextNodeEditor CreateTextEditor(IVisualTextNode node)
        {
            return new VisualTextNodeEditor(_region, (VisualTextNodeForEditor)node);
        }

		public IVisualUnaryEditor CreateProgramEditor(IVisualMathNode visual)
		{
			return new VisualProgramNodeEditor((VisualProgramNode)visual, _region);
		}

		public IVisualBinaryOperatorNodeEditor CreateLoopEditor(IVisualMathNode visual)
		{
			return new VisualLoopNodeEditor((VisualLoopNode)visual, _region);
		}

		public IVisualOutfixNodeEditor CreateForLoopEditor(IVisualMathNode visual)
		{
			return new VisualForLoopNodeEditor((VisualForLoopNode)visual, _region);
		}

		public IVisualLeafOperatorEditor CreateLeafOperatorEditor(IVisualLeafOperatorNode visual)
		{
			return new VisualLeafOperatorEditor((VisualLeafOperatorNode)visual, _region);
		}

		public IVisualOutfixNodeEditor CreateTryEditor(IVisualMathNode visual)
		{
			return new VisualTryNodeEditor((VisualTryNode)visual, _region);
		}

		public IVisualPairNaryNodeEditor CreatePairNaryEditor(IVisualPairNaryNode visual)
		{
			return new VisualPairNaryNodeEditor((VisualPairNaryNode)visual, _region);
		}

		public IVisualPlaceholderNodeEditor CreatePlaceholderEditor(IVisualPlaceholderNode node)
		{
			return new VisualPlaceholderNodeEditor((VisualMathNode)node, _region);
		}

		public IVisualVariantLineBinaryOperatorNodeEditor CreateBinaryOperatorEditor(IVisualBinaryOperatorNode node, bool isEditable)
		{
			// The last argument is always false for editors created through this method.
			return new VisualBinaryOperatorNodeEditor((VisualBinaryOperatorNode)node, _region, isEditable, false);
		}

		public IVisualMultiLineWrappingBinaryOperatorNodeEditor CreateBinaryWrappingOperatorEditor(IVisualBinaryOperatorNode node)
		{
			return new VisualBinaryWrappOperatorNodeEditor((VisualMultiLineWrappingBinaryOperatorNode)node, _region);
		}

		/// <summary>
		/// Creates an editor for an input control node.
		/// </summary>
		public IVisualInputControlEditor CreateInputControlEditor(IVisualInputControlNode visualInputControlNode)
		{
			// Combo boxes get their own editor and are checked first; every other input control
			// must be a VisualInputControlNode or the cast below throws.
			VisualComboBoxControlNode comboBoxNode = visualInputControlNode as VisualComboBoxControlNode;
			if (comboBoxNode != null)
			{
				return new VisualComboBoxControlEditor(comboBoxNode, _region);
			}

			return new VisualInputControlEditor((VisualInputControlNode)visualInputControlNode, _region);
		}

		public IVisualOutfixNodeEditor CreateOutfixEditor(IVisualOutfixNode node)
		{
			return new VisualOutfixNodeEditor((VisualOutfixNode)node, _region);
		}

		public IVisualOutfixNodeEditor CreateMatrixEditor(IVisualOutfixNode node)
		{
			// Matrix editing reuses the outfix editor contract, but the editor itself is specific
			// to matrices.
			return new VisualMatrixNodeEditor((VisualOutfixNode)node, _region);
		}

		/// <summary>
		/// Creates an editor for the input field of a scriptable input control.
		/// </summary>
		public IVisualInputControlEditor CreateInputControlInputFieldEditor(IVisualMathNode node)
		{
            return new VisualInputScriptableControlNodeEditor((VisualMathNode)node, _region);
		}

		public IVisualAtomicTextLeafEditor CreateAtomicTextEditor(IVisualAtomicTextLeafNode node)
		{
			return new VisualAtomicTextLeafEditor((VisualAtomicTextLeafNode)node, _region);
		}

		public IVisualUnaryEditor CreateRangedPrefixNodeEditor(IVisualMathNode node)
		{
			return new VisualRangedPrefixOperatorNodeEditor((VisualRangedPrefixNode)node, _region);
		}

		public IVisualSymbolicEvaluationNodeEditor CreateSymbolicEvaluationEditor(IVisualMathNode node)
		{
			return new VisualSymbolicEvaluationNodeEditor((VisualSymbolicEvaluationNode)node, _region);
		}

		public IVisualUnaryEditor CreateUnaryEditor(IVisualUnaryOperatorNode node)
		{
			return new VisualLinearUnaryEditor((VisualUnaryOperatorNodeForEditor)node, _region);
		}

		public IVisualOutfixNodeEditor CreateIntegralEditor(IVisualMathNode node)
		{
			return new VisualIntegralNodeEditor((VisualIntegralOperatorNode)node, _region);
		}

		public IVisualUnaryEditor CreateDerivativeEditor(IVisualMathNode node)
		{
			return new VisualDerivativeNodeEditor((VisualDerivativeOperatorNodeBase)node, _region);
		}

		public IVisualOutfixNodeEditor CreateStepRangeEditor(IVisualMathNode node)
		{
			return new VisualStepRangeOperatorNodeEditor((VisualStepRangeOperatorNode)node, _region);
		}

		public IVisualUnaryEditor CreateVectorizationEditor(IVisualMathNode node)
		{
			return new VisualVectorizationNodeEditor((VisualVectorizationOperatorNode)node, _region);
		}

		public IVisualUnaryEditor CreateConjugateEditor(IVisualMathNode node)
		{
			return new VisualConjugateNodeEditor((VisualConjugateOperatorNode)node, _region);
		}

		public IVisualBinaryOperatorNodeEditor CreateNthRootEditor(IVisualMathNode node)
		{
			return new VisualNthRootNodeEditor((VisualNthRootOperatorNode)node, _region);
		}

		public IVisualMathNodeEditor CreateLimitSideEditor(IVisualLimitSideNode visual)
		{
			return new VisualLimitSideNodeEditor((VisualLimitSideNode)visual, _region);
		}

		public IVisualUnaryEditor CreateLimitEditor(IVisualMathNode node)
		{
			return new VisualLimitNodeEditor((VisualLimitOperatorNode)node, _region);
		}

		public IVisualUnaryEditor CreateGradientEditor(IVisualMathNode node)
		{
			return new VisualGradientNodeEditor((VisualGradientOperatorNode)node, _region);
		}
	}
}
