using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.MC14Conversion;
using Valbeza.PersistentData;
using Valbeza.Serialization;
using Valbeza.Xml;

namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// Creates SolveBlockType data objects.
    /// </summary>
    public static class SolveBlockTypeDataObjectsCreator
    {
        /// <summary>
        /// Groups all solve blocks into <c>SolveBlockType</c>.
        /// </summary>
        /// <param name="regions">All regions of the worksheet.</param>
        /// <param name="gridSize">A size of a grid cell.</param>
        /// <param name="unsupportedRegionsImages">A dictionary containing Base64-encoded PNG representations of pictures of unsupported regions within solve blocks.</param>
        public static void ConvertSolveBlocks(IList<worksheetRegionType> regions, double gridSize, IDictionary<uint, string> unsupportedRegionsImages)
        {
            for (var i = 0; i < regions.Count; ++i)
            {
                var region = regions[i];
                AreaType area;
                if (ConverterUtils.IsArea(region, out area))
                {
                    var areaRegions = area.regions.ToList();
                    // Areas are converted recursively on a copied list, then written back, because
                    // area.regions is an array.
                    ConvertSolveBlocks(areaRegions, gridSize, unsupportedRegionsImages);
                    area.regions = areaRegions.ToArray();
                }
                else if (IsSolveBlockStart(regions[i]))
                {
                    // Advances i by ref to the last region consumed by the block, so the loop's
                    // ++i resumes after it. On failure it is left at the nested start or at the
                    // last region.
                    CreateSolveBlockRegion(ref i, regions, gridSize, unsupportedRegionsImages, false);
                }
                else if (IsSolveBlockEnd(region) && region.Item is mathType mathRegion && mathRegion.InnerXml.Length > 0 && SolveBlockXmlElements.ContainsMCDXMinMaxSolverFunction(mathRegion.InnerXml[0]))
                {
                    // MC15 can create min/max solve blocks without definition and evaluation regions, so we need to create a dummy definition region, then call CreateSolveBlockRegion and then remove the definition if VALBEZA_MathcadPrimeSolving_Minimize_Maximize is not present in <cs:requires>.
                    worksheetRegionType dummyRegion = new worksheetRegionType() { Location = region.Location, Item = null, S11NProvider = region.S11NProvider, SolveBlockMemberType = SolveBlockMemberType.StartMarker };
                    // The dummy takes index i, so CreateSolveBlockRegion treats it as the block
                    // start and the current end region moves to i + 1.
                    regions.Insert(i, dummyRegion);
                    if (!CreateSolveBlockRegion(ref i, regions, gridSize, unsupportedRegionsImages, true))
                    {
                        // False means the block is not a min/max block, or it was invalid, so the
                        // placeholder definition must not stay in the worksheet.
                        regions.Remove(dummyRegion);
                    }
                }
            }
        }

        /// <summary>
        /// Creates SolveBlockType for a solve block.
        /// </summary>
        /// <param name="startRegionIndex">An index of a solve block start region.</param>
        /// <param name="regions">All regions of the worksheet.</param>
        /// <param name="gridCellSize">A size of a grid cell.</param>
        /// <param name="unsupportedRegionsImages">A dictionary containing Base64-encoded PNG representations of pictures of unsupported regions within solve blocks.</param>
        /// <param name="handleMinMaxEndOnly">A value indicating whether the solve block is in fact a min/max solve block for Prime solving with a missing definition no its start.</param>
        /// <returns><c>True</c>, if the solve block was created and successfully added to <c>regions</c>. <c>False</c>, if the solve block is invalid, and was marked with a bad 'Given' annotation.</returns>
        private static bool CreateSolveBlockRegion(ref int startRegionIndex, IList<worksheetRegionType> regions, double gridCellSize, IDictionary<uint, string> unsupportedRegionsImages, bool handleMinMaxEndOnly)
        {
            // Captured before GetSolveBlockRegions moves startRegionIndex.
            var solveBlockStart = regions[startRegionIndex];
            var solveBlock = new solveBlockType();
            // The new block region takes the start region's position, provider and tag; its size
            // is set later by CalculateSolveBlockSize.
            var solveBlockRegion = new worksheetRegionType() { Location = solveBlockStart.Location, Item = solveBlock, S11NProvider = solveBlockStart.S11NProvider, Tag = solveBlockStart.Tag };
            var pageBreakInSolveBlock = new List<worksheetRegionType>();
            var areasInSolveBlock = new List<worksheetRegionType>();
            var unsupportedRegionsInSolveBlock = new List<worksheetRegionType>();
            // Returns null on a nested start or a missing end; both cases are annotated as bad
            // Given conditions and nothing is regrouped.
            var solveBlockRegions = GetSolveBlockRegions(ref startRegionIndex, regions, pageBreakInSolveBlock, areasInSolveBlock, unsupportedRegionsInSolveBlock);

            if (solveBlockRegions == null)
            {
                return false;
            }

            // Must run before the regions are wrapped, because it replaces region.Item with a
            // picture in place.
            ConvertUnsupportdRegionsToImages(unsupportedRegionsInSolveBlock, unsupportedRegionsImages);

            var solveBlocksRegionsWithDefinitionsAndEvaluations = ExtractDefinitionsAndEvaluations(solveBlockRegions);
            // Moves extracted regions back to their original location in worksheet from inside solve block.
            var regionsBeforeSolveBlockStarts = solveBlocksRegionsWithDefinitionsAndEvaluations.Except(regions).ToList();

            if (regionsBeforeSolveBlockStarts.Count > 0)
            {
                ((List<worksheetRegionType>)regions).InsertRange(startRegionIndex, regionsBeforeSolveBlockStarts);
            }

            // Extraction cleared S11NProvider, so every extracted region is given the block's
            // provider again.
            solveBlocksRegionsWithDefinitionsAndEvaluations.Each(definition =>
            {
                definition.S11NProvider = solveBlockRegion.S11NProvider;
            });

            // Moves the insertion index past the extracted regions now in the list, so the block
            // is inserted after them.
            startRegionIndex += solveBlocksRegionsWithDefinitionsAndEvaluations.Intersect(regions).Count();
            
            ConvertIdWithDerivativeNotation(solveBlockRegions);
            ConvertOdesolve(solveBlockRegions);

            // Must run before FixMinMaxSolverForPrime and CalculateSolveBlockSize, which use the
            // shifted member positions.
            RemoveSpaceBeforeFirstRegion(solveBlockRegion, solveBlockRegions, gridCellSize);

            // MCD-X uses Maximize/Minimize for solve blocks with a multivariable objective function with lower/upper bounds specified (unlike MC14). We do not want to convert such fake solve blocks into MC14 solve blocks
            // since we cannot convert MinMaxSolver into a true MC14 solve block. What we want is to create a new region with an expression for the objective function (deducing needed variables from the bounds)
            // and delete the original Maximize/Minimize solve block regions.
            var mcdXMinMaxBlock = FixMinMaxSolverForPrime(gridCellSize, solveBlockRegions);

            // An unchanged sequence means no helper definition was inserted, so the end region
            // alone was not a min/max block.
            if (handleMinMaxEndOnly && mcdXMinMaxBlock.SequenceEqual(solveBlockRegions))
            {
                // Not an mcdXMinMaxBlock
                return false;
            }

            // Must run before the members are wrapped, because it can move the block's X and
            // sub-region locations are relative to it.
            CalculateSolveBlockSize(solveBlockRegion, mcdXMinMaxBlock);
            solveBlock.regions = mcdXMinMaxBlock.Select(sbRegion => CreateSolveBlockRegionType(sbRegion, solveBlockRegion)).ToArray();

            foreach (var region in solveBlockRegions)
            {
                regions.Remove(region);
            }

            foreach (var region in pageBreakInSolveBlock)
            {
                regions.Remove(region);
            }

            foreach (var region in areasInSolveBlock)
            {
                regions.Remove(region);
            }

            // The start region is removed last. The block region then goes at the index computed
            // above.
            regions.Remove(solveBlockStart);
            regions.Insert(startRegionIndex, solveBlockRegion);

            // Only the neighbours directly above and below are checked.
            ResolveOverlaps(regions, startRegionIndex, gridCellSize);

            return true;
        }

        /// <summary>
        /// Checks if the min/max region in a Prime solve block is missing a definition -- which is generally the case when using the VALBEZA_MathcadPrimeSolving_Minimize_Maximize feature -- and generates a definition if needed.
        /// </summary>
        /// <param name="gridCellSize">Grid cell size.</param>
        /// <param name="solveBlockRegions">List of worksheet regions to check; this collection is extracted from an MC16 file (does not have any solve blocks and is processed before them).</param>
        /// <returns>If regions of a Prime solve block for MinMaxSolver function are constructed in a way when definition is defined immediately before the MinMaxSolver call and they reference same variables, creates a new region containing MinMaxSolver and an argument list generated from the definition: x_local(parameters) = min_max_solver(x_local(parameters), parameter) and replaces the reference to the real MinMaxSolver method with 'x_local(parameters)'.</returns>
        private static List<worksheetRegionType> FixMinMaxSolverForPrime(double gridCellSize, IReadOnlyList<worksheetRegionType> solveBlockRegions)
        {
            // We cannot process an empty region set or a set without a definition.
            var newFixedSolveBlockRegions = solveBlockRegions as List<worksheetRegionType>;
            // Requires a non-empty list; an empty one throws here.
            var lastRegionIndex = solveBlockRegions.Count - 1;
            var lastRegion = solveBlockRegions[lastRegionIndex];
            // Only the first root node of the last region is examined.
            var lastNode = (lastRegion.Item as mathType)?.InnerXml[0];
            if (lastNode == null)
            {
                return newFixedSolveBlockRegions;
            }

            // Checks if last regions for min/max solver contains a definition:
            // "x_min_local = Define  (((t::boundedSet(0,1),y::boundedSet(-1,1),z::boundedSet(-1,1),_w_tr:toriginalscript:b``MinimizeFunction(t,y,z),))"
            if (lastNode.LocalName != "define" || lastNode.ChildNodes.Count != 2)
            {
                return newFixedSolveBlockRegions;
            }

            // Expected shape: define(function(id, boundVars(...)), apply(id Minimize|Maximize,
            // sequence(id objective, args...))).
            var functionNode = lastNode.ChildNodes[0];
            var localFuncArgsNode = functionNode?.ChildNodes[1];
            if (functionNode == null || functionNode.LocalName != "function"
                || localFuncArgsNode == null || localFuncArgsNode.LocalName != "boundVars"
                || functionNode.ChildNodes.Count != 2
                || localFuncArgsNode.ChildNodes.Count < 1)
            {
                // Not the right structure for the last min/max solver region
                return newFixedSolveBlockRegions;
            }

            var applyNode = lastNode.ChildNodes[1];
            if (applyNode == null || applyNode.LocalName != "apply" || applyNode.ChildNodes.Count != 2)
            {
                // Not the right structure for the last min/max solver region
                return newFixedSolveBlockRegions;
            }

            var innermostMethodName = applyNode.ChildNodes[0];
            var minMaxSolverArgsNode = applyNode.ChildNodes[1];
            // Determines whether min or max is in use; Maximize/Minimize function is directly under MinMaxSolver.
            if (innermostMethodName == null || (innermostMethodName.InnerText != "Maximize" && innermostMethodName.InnerText != "Minimize"))
            {
                // Not a call to Minimize or Maximize
                return newFixedSolveBlockRegions;
            }
            if (minMaxSolverArgsNode == null || minMaxSolverArgsNode.LocalName != "sequence" || minMaxSolverArgsNode.ChildNodes.Count < 2)
            {
                // Not the right structure for the last min/max solver region
                return newFixedSolveBlockRegions;
            }

            var innermostMethodNode = minMaxSolverArgsNode.ChildNodes[0];
            if (innermostMethodNode == null || innermostMethodNode.LocalName != "id")
            {
                // Not the min/max solver function, which should have ID of the innermost method as its only identifier 'Minimize(y,z,t)'
                return newFixedSolveBlockRegions;
            }

            var originalMethodName = innermostMethodNode.InnerText;
            // For example, an objective "f" gets the helper "f_local".
            var localFunctionName = $"{originalMethodName}_local";
            // The rest of children are method parameters
            var minMaxSolverMethodArgs = minMaxSolverArgsNode.ChildNodes.OfType<XmlNode>().Skip(1).ToList();
            var localFuncVariables = localFuncArgsNode.ChildNodes.OfType<XmlNode>().ToList();
            var newMathextmlrgn = FillLocalFuncArguments(localFunctionName, originalMethodName, localFuncVariables, minMaxSolverMethodArgs);
            if (newMathextmlrgn == null)
            {
                // The guess arguments and the min/max solver arguments are not on par. No need to construct a local solver function.
                return newFixedSolveBlockRegions;
            }
            var location = lastRegion.Location;

            // The helper region is created without an S11NProvider; the block's provider is
            // assigned when it is wrapped.
            var localSolverFuncRegion = new worksheetRegionType() { Location = location, Item = new mathType { InnerXml = new[] { newMathextmlrgn } } };

            // Works on a copy, so the caller's list is unchanged. The caller relies on this to
            // detect that nothing was inserted.
            newFixedSolveBlockRegions = solveBlockRegions.ToList();
            // The helper is inserted before the last region, so it precedes the Minimize/Maximize
            // call.
            newFixedSolveBlockRegions.Insert(lastRegionIndex, localSolverFuncRegion);
            // the last solve block region itself is offset by one grid cell
            lastRegion.Location += new Vector(0, gridCellSize);
            // The call now targets the helper function instead of the original objective.
            innermostMethodNode.InnerText = localFunctionName;
            return newFixedSolveBlockRegions;
        }

        private static XmlNode FillLocalFuncArguments(string localFunctionName, string originalFunctionName, IList<XmlNode> solverDefinedFuncParams, IList<XmlNode> guessArguments)
        {
            XmlNode newMathextmlrgn = null;
            var guessArgumentsStrings = guessArguments.Select(argument => argument.InnerText).ToList();
            // This find where the first argument is in the min/max solver guess argument list
            var i = 0;
            // Counts how many leading bound variables match the guess arguments by text.
            for (; i < guessArgumentsStrings.Count && i < solverDefinedFuncParams.Count && solverDefinedFuncParams[i].InnerText == guessArgumentsStrings[i]; i++)
            {
            }
            // Accepted only if every guess argument matched a leading bound variable, or none did.
            // For example, params (t,y,z) with guess (t) gives i = 1, and guess (q) gives i = 0.
            var guessArgsAreAPrefixInDefinedFuncArgs = i == guessArgumentsStrings.Count || i == 0;
            // The remaining bound variables become extra arguments. With params (t,y,z) and guess
            // (t), these are (y,z).
            var rawParameters = solverDefinedFuncParams.Skip(i).ToList();
            // If the guess arguments are unique and the defined argument exist in the min/ma solver guess arguments we can generate a one-liner.
            if (guessArgsAreAPrefixInDefinedFuncArgs && !rawParameters.Select(node => node.InnerText).Intersect(guessArgumentsStrings).Any())
            {
                // Guess arguments come first, then the remaining variables. The example above
                // gives (t,y,z).
                var totalArgumentsForMinMaxSolver = guessArguments.Concat(rawParameters).ToList();
                // This creates an expression of the form "solverFunction_local(x) = min_amx_solver(guess(x), variableToAllow_bound))
                newMathextmlrgn = CreateLocalSolveBlockHelperFunction(localFunctionName, originalFunctionName, guessArguments, totalArgumentsForMinMaxSolver);
            }

            // Null tells the caller to leave the block unchanged.
            return newMathextmlrgn;
        }

        /// <summary>
        /// Creates an XML definition with a MinMaxSolver solver function  in the form "solverFunction_local(x) = min_amx_solver(guess(x), variableToAllow_bound)
        ///  The guess function and the method local arguments can generally not be null or empty.
        ///  That way we have a one liner that does minmax solving + affectation bound on a single variable.
        /// </summary>
        private static XmlNode CreateLocalSolveBlockHelperFunction(string localFunctionName, string originalFunctionName, IList<XmlNode> localFuncVariables, IList<XmlNode> objectiveMethodParams)
        {
            // Null is returned when any input is empty, and the caller then leaves the block
            // unchanged.
            if (localFunctionName.IsNullOrEmpty() || originalFunctionName.IsNullOrEmpty()
                || localFuncVariables.IsNullOrEmpty() || objectiveMethodParams.IsNullOrEmpty())
            {
                return null;
            }

            var doc = new XmlDocument();
            var definition = doc.CreateElement("ml", "define", XmlWorksheetData.MathNamespaceUri);

            var function = doc.CreateElement("ml", "function", XmlWorksheetData.MathNamespaceUri);
            var functionName = doc.CreateElement("ml", "id", XmlWorksheetData.MathNamespaceUri);
            // The helper's name id carries no labels.
            functionName.SetAttribute("labels", (string)new IdLabelToStringConverter().Convert(IdLabels.None, typeof(string), true, null));
            functionName.SetAttribute("xml:space", "preserve");

            var localFuncVarsElement = doc.CreateElement("ml", "boundVars", XmlWorksheetData.MathNamespaceUri);
            localFuncVariables.Each(paramNode =>
            {
                // ImportNode copies the nodes into the new document, so the source XML is not
                // moved.
                localFuncVarsElement.AppendChild(doc.ImportNode(paramNode, true));
            });

            var apply = doc.CreateElement("ml", "apply", XmlWorksheetData.MathNamespaceUri);
            var objectiveMethodName = doc.CreateElement("ml", "id", XmlWorksheetData.MathNamespaceUri);
            objectiveMethodName.SetAttribute("xml:space", "preserve");
            XmlNode objectiveMethodParamsNode;
            if (objectiveMethodParams.Count == 1)
            {
                // The XML sequence tag used to list math arguments is not used when there is one unique parameter.
                objectiveMethodParamsNode = doc.ImportNode(objectiveMethodParams.First(), true);
            } else
            {
                // This creates a <ml:sequence> as needed for objective functions taking more than one argument, which mathml expect when fed to minmax solver.
                objectiveMethodParamsNode = doc.CreateElement("ml", "sequence", XmlWorksheetData.MathNamespaceUri);
                objectiveMethodParams.Each(paramNode =>
                {
                    objectiveMethodParamsNode.AppendChild(doc.ImportNode(paramNode, true));
                });
            }

            // Builds define(function(id local, boundVars), apply(id original, args)) with the
            // define element as the document root.
            doc.AppendChild(definition);
            definition.AppendChild(function);

            function.AppendChild(functionName);
            functionName.InnerText = localFunctionName;

            function.AppendChild(localFuncVarsElement);

            definition.AppendChild(apply);
            apply.AppendChild(objectiveMethodName);
            objectiveMethodName.InnerText = originalFunctionName;

            apply.AppendChild(objectiveMethodParamsNode);
            return definition;
        }

        /// <summary>
        /// Get all regions for a solve block
        /// </summary>
        /// <param name="startRegionIndex">Index of a region from the beginning of a solve block</param>
        /// <param name="regions">All regions from a worksheet</param>
        /// <param name="pageBreakRegionsInSolveBlock">A list where page break regions will be put</param>
        /// <param name="areasInSolveBlock">A list where area regions will be put</param>
        /// <param name="unsupportedRegions">unsupported regions in solve blocks</param>
        /// <returns>A list of regions inside a solve block</returns>
        private static List<worksheetRegionType> GetSolveBlockRegions(ref int startRegionIndex, IList<worksheetRegionType> regions, IList<worksheetRegionType> pageBreakRegionsInSolveBlock, IList<worksheetRegionType> areasInSolveBlock, IList<worksheetRegionType> unsupportedRegions)
        {
            // Holds the total height of the areas flattened so far; later members are pushed down
            // by this amount to leave room for area content.
            double blockYOffset = 0;
            var solveBlockRegions = new List<worksheetRegionType>();

            foreach (var region in regions.Skip(startRegionIndex + 1))
            {
                if (IsSolveBlockStart(region))
                {
                    // Bad "solve block" - a block start region appeared inside another block.
                    SetBadGivenAnnotation(regions.ElementAt(startRegionIndex));
                    SetBadGivenAnnotation(region);
                    // Resuming at the nested start means the caller's ++i skips it, so it is not
                    // processed as a new block.
                    startRegionIndex = regions.IndexOf(region);
                    return null;
                }

                if (ConverterUtils.IsPageBreak(region))
                {
                    pageBreakRegionsInSolveBlock.Add(region);
                }
                else if (ConverterUtils.IsArea(region))
                {
                    double areaHeight;
                    // Area contents become block members directly; the area region itself is
                    // removed later.
                    var regionsFromArea = AreaTypeCreator.ProduceRegionsListFromArea(region, out areaHeight);
                    if (!regionsFromArea.IsNullOrEmpty())
                    {
                        solveBlockRegions.AddRange(regionsFromArea);
                        blockYOffset += areaHeight;
                    }

                    areasInSolveBlock.Add(region);
                }
                else
                {
                    // Regions that will be extracted keep their position, since they return to the
                    // worksheet.
                    if (!ShouldExtractRegionFromSolveBlock(region))
                    {
                        if (!IsSupportedRegion(region))
                        {
                            unsupportedRegions.Add(region);
                        }

                        // Location is reassigned, not mutated, so the shift applies even if
                        // Location is a value type.
                        region.Location += new Vector(0, blockYOffset);
                    }
                    solveBlockRegions.Add(region);
                }

                // The end region is added before returning, so the result always ends with it.
                if (IsSolveBlockEnd(region))
                {
                    return solveBlockRegions;
                }
            }

            // Fix: 88126-51743 Crash when saving Mathcad 14 XML
            SetBadGivenAnnotation(regions.ElementAt(startRegionIndex));
            startRegionIndex = regions.Count - 1;
            return null;
        }

        private static void ConvertUnsupportdRegionsToImages(IEnumerable<worksheetRegionType> unsupportedRegions, IDictionary<uint, string> unsupportedRegionsImages)
        {
            foreach (var unsupportedRegion in unsupportedRegions.Where(unsupportedRegion => unsupportedRegion != null))
            {
                uint regionId;
                // Only regions with a numeric id that has a stored image are replaced; the rest
                // stay unchanged.
                if (uint.TryParse(unsupportedRegion.regionid, out regionId) && unsupportedRegionsImages.ContainsKey(regionId) &&
                    unsupportedRegionsImages.TryGetValue(regionId, out var pngBase64String))
                {
                    // Global definitions that are also evaluations get a different loss annotation
                    // from other unsupported content.
                    var annotationType = IsGlobalDefinitionSolver(unsupportedRegion) ?
                        MC14ConversionAnnotationType.UndefinedSquareBracketsExpression.ToString() :
                        MC14ConversionAnnotationType.UnsupportedContent.ToString();

                    unsupportedRegion.Item = PictureTypeDataObjectsCreator.CreatePNGPictureDataObject(pngBase64String);
                    unsupportedRegion.mc14conversionlossannotations = new[] { annotationType };
                }
            }
        }

        private static bool IsSupportedRegion(worksheetRegionType region)
        {
            // A global definition at the end of a block counts as unsupported even if its item
            // type is supported.
            return solveBlockRegionType.SupportedTypes.Any(type => type.IsInstanceOfType(region.Item)) && !IsGlobalDefinitionSolver(region);
        }

        private static bool IsGlobalDefinitionSolver(worksheetRegionType region)
        {
            return ConverterUtils.IsGlobalDefinition(region) && IsSolveBlockEnd(region);
        }

        private static bool IsGlobalDefinitionNotSolver(worksheetRegionType region)
        {
            return ConverterUtils.IsGlobalDefinition(region) && !IsSolveBlockEnd(region);
        }

        public static void SetBadGivenAnnotation(IRegionType region)
        {
            region.mc14conversionlossannotations = new string[] { MC14ConversionAnnotationType.BadGivenCondition.ToString() };
        }

        private static bool IsSolveBlockStart(worksheetRegionType region)
        {
            return region.SolveBlockMemberType == SolveBlockMemberType.StartMarker;
        }

        private static bool IsSolveBlockEnd(worksheetRegionType region)
        {
            return region.SolveBlockMemberType == SolveBlockMemberType.EndMarker;
        }

        private static IList<worksheetRegionType> ExtractDefinitionsAndEvaluations(ICollection<worksheetRegionType> solveBlockRegions)
        {
            var regionWithDefinitionsAndEvaluations = new List<worksheetRegionType>();

            foreach (var region in solveBlockRegions)
            {
                // The end region is never extracted, even if it matches an extractable kind.
                if (!IsSolveBlockEnd(region) && ShouldExtractRegionFromSolveBlock(region))
                {
                    regionWithDefinitionsAndEvaluations.Add(region);
                    var annotationProvider = region.Item as IMC14AnnotationProvider;
                    if (DebugTools.AssertNotNull(annotationProvider).Passed)
                    {
                        annotationProvider.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.BadGivenConditionAndIdConstraint);
                    }
                }
            }

            foreach (var region in regionWithDefinitionsAndEvaluations)
            {
                // We need to clear S11NProvider to avoid problem in PutUnidentifiedGlobalDefinitionOutsideSolveBlock in 88126-89700.
                region.S11NProvider = null;
                // Removal happens in a second pass because the collection cannot change while it
                // is being enumerated.
                solveBlockRegions.Remove(region);
            }

            return regionWithDefinitionsAndEvaluations;
        }

        private static bool ShouldExtractRegionFromSolveBlock(worksheetRegionType region)
        {
            return ConverterUtils.IsDefinition(region) || ConverterUtils.IsEvaluation(region) || ConverterUtils.IsExcel(region) || ConverterUtils.IsSymbolicEvaluation(region) || IsGlobalDefinitionNotSolver(region);
        }

        private static void ConvertIdWithDerivativeNotation(IEnumerable<worksheetRegionType> solveBlockRegions)
        {
            foreach (var region in solveBlockRegions)
            {
                if (region.Item is not mathType mathMLData)
                {
                    continue;
                }

                // Assumes a non-empty InnerXml; an empty array throws.
                var rootNode = mathMLData.InnerXml[0];
                if (rootNode.LocalName.Equals("apply"))
                {
                    // A root apply's direct id children are not matched by the descendant XPath
                    // below, so they are handled here.
                    foreach (XmlNode node in rootNode.ChildNodes)
                    {
                        if (node.LocalName.Equals("id"))
                        {
                            ReplaceDerivativeIfNeeded(node);
                        }
                    }
                }

                var xpathIdWithNameSpace = SpiritResolver.SimpleXpathCreator(".//", "ml", "apply", "id");
                var idNodeNameAndApply = rootNode.SelectNodes(xpathIdWithNameSpace, XmlWorksheetData.McdxNameSpaceManager);

                if (idNodeNameAndApply == null)
                {
                    continue;
                }

                foreach (XmlNode node in idNodeNameAndApply)
                {
                    ReplaceDerivativeIfNeeded(node);
                }
            }
        }

        internal static void ReplaceDerivativeIfNeeded(XmlNode idNode)
        {
            var idNodeTextNode = idNode.FirstChild;
            // Each trailing apostrophe adds one derivative wrapper. For example, f'' becomes
            // apply(functionDerivative, apply(functionDerivative, f)).
            while (idNodeTextNode.Value?.EndsWith("'") == true)
            {
                DebugTools.DevAssert(idNode.OwnerDocument != null, "Owner document is not supposed to be null.");
                var findTool = XmlWorksheetData.CreateMcdxMLElement(idNode.OwnerDocument, "functionDerivative");
                // After the first wrap, idNode's parent is the new apply, so the next pass nests
                // one level deeper.
                ReplaceNodeWithApply(idNode, findTool, idNode);
                idNodeTextNode.Value = idNodeTextNode.Value.Substring(0, idNodeTextNode.Value.Length - 1);
            }
        }

        internal static void ReplaceNodeWithApply(XmlNode nodeToReplace, XmlNode applyMethodChild, XmlNode applyParameterChild)
        {
            var ownerDocument = nodeToReplace.OwnerDocument;
            DebugTools.DevAssert(ownerDocument != null, "Owner document of replaced node is not supposed to be null.");
            var parentNode = nodeToReplace.ParentNode;
            DebugTools.DevAssert(parentNode != null, "Parent node of replaced node is not supposed to be null.");
            var applyNode = XmlWorksheetData.CreateMcdxMLElement(ownerDocument, "apply");
            // The node is swapped out before being appended. Appending first would detach it and
            // leave no node to replace.
            parentNode.ReplaceChild(applyNode, nodeToReplace);
            applyNode.AppendChild(applyMethodChild);
            applyNode.AppendChild(applyParameterChild);
        }

        private static void ConvertOdesolve(IList<worksheetRegionType> regions)
        {
            // Only the last region of the block is checked for an Odesolve call.
            if (regions[regions.Count - 1].Item is not mathType definitionMLData)
            {
                return;
            }

            var xpathOdesolve = ".//ml:apply[ml:id='Odesolve']";
            var odesolveTree = SelectNodeIfSatisfy(definitionMLData.InnerXml[0], "apply", "id", "Odesolve")
                ?? definitionMLData.InnerXml[0].SelectSingleNode(xpathOdesolve, XmlWorksheetData.McdxNameSpaceManager);

            if (odesolveTree == null)
            {
                return;
            }

            definitionMLData.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.Odesolve);
            var odesolveParameters = odesolveTree.LastChild;
            // A matrix first argument means one function per row or column, and each is applied to
            // the variable below.
            if (odesolveParameters.FirstChild.LocalName == "matrix")
            {
                HandleOdesolveMatrix(odesolveParameters);
            }
            else
            {
                HandleOdesolveSingleMethod(regions, odesolveParameters);
            }
        }

        private static void HandleOdesolveMatrix(XmlNode odesolveParameters)
        {
            // The matrix stores functions used for each row / column.
            var matrix = odesolveParameters.FirstChild;
            var variableToSolveFor = matrix.NextSibling;
            DebugTools.DevAssert(variableToSolveFor != null, "Odesolve should have at least 2 parameters.");
            // Uses a snapshot, because ReplaceChild changes the live ChildNodes list during the
            // loop.
            foreach (var matrixMethodNode in matrix.ChildNodes.Cast<XmlNode>().ToList())
            {
                // Each column should have only one method name, as specified by the MCDX schema.
                ReplaceNodeWithApply(matrixMethodNode, matrixMethodNode, variableToSolveFor.Clone());
            }

            // The variable is removed because each function now carries it as its own argument.
            odesolveParameters.RemoveChild(variableToSolveFor);
        }

        private static void HandleOdesolveSingleMethod(IEnumerable<worksheetRegionType> regions, XmlNode odesolveParameters)
        {
            // New node will take on old node's position. Is a Math.apply node.
            var function = odesolveParameters.FirstChild;
            // Find function definition using apply node.
            foreach (var reg in regions)
            {
                if (reg.Item is not mathType mathMLData)
                {
                    continue;
                }

                // The XPath embeds the name in single quotes, so a name containing a quote breaks
                // the query.
                var xpathApply = $".//ml:apply[ml:id=\'{function.InnerText}\']";
                var apply = SelectNodeIfSatisfy(mathMLData.InnerXml[0], "apply", "id", function.InnerText)
                    ?? mathMLData.InnerXml[0].SelectSingleNode(xpathApply, XmlWorksheetData.McdxNameSpaceManager);

                if (apply == null)
                {
                    continue;
                }

                var methodName = apply.FirstChild;
                DebugTools.DevAssert(methodName != null, "Apply should always have a method child node.");
                // A derivative-wrapped name is reduced to a plain id that keeps only its text.
                if (methodName.LocalName.Equals("apply") && methodName.FirstChild.LocalName.Equals("functionDerivative"))
                {
                    // A static method (i.e. a method not assigned to a variable) can only have functionDerivative as its child.
                    var methodNameCopy = XmlWorksheetData.CreateMcdxMLElement(methodName.OwnerDocument, "id");
                    methodNameCopy.InnerText = methodName.InnerText;
                    methodName = methodNameCopy;
                }

                DebugTools.DevAssert(function.OwnerDocument != null, "Owner document is not supposed to be null.");
                if (methodName.LocalName.Equals("id"))
                {
                    // Uses the first region whose name resolves to an id, then stops.
                    ReplaceNodeWithApply(function, function.OwnerDocument.ImportNode(methodName, true), function);
                    break;
                }
            }
        }

        private static XmlNode SelectNodeIfSatisfy(XmlNode mathNode, string nodeLocalName, string childLocalName, string childInnerText)
        {
            if (mathNode.LocalName.Equals(nodeLocalName)
                && mathNode.ChildNodes.Cast<XmlNode>().Any(childNode => childNode.LocalName.Equals(childLocalName) && childNode.InnerText.Equals(childInnerText)))
            {
                return mathNode;
            }

            return null;
        }

        private static void RemoveSpaceBeforeFirstRegion(worksheetRegionType solveBlockRegion, IEnumerable<worksheetRegionType> solveBlockRegions, double gridSize)
        {
            // The shift is floored to whole grid cells. With grid 10, a first-member top of 37 and
            // a block Y of 10, 27 floors to 20, so every member moves up 20.
            var offset = FloorWithFactor(solveBlockRegions.First().MC15Top - solveBlockRegion.Location.Y, gridSize);
            foreach (var reg in solveBlockRegions)
            {
                reg.Location = new Point(reg.Location.X, reg.Location.Y - offset);
            }
        }

        private static void CalculateSolveBlockSize(worksheetRegionType solveBlockRegion, IEnumerable<worksheetRegionType> solveBlockRegions)
        {
            // The start region's own bounds are the minimum extent.
            var right = solveBlockRegion.Location.X + solveBlockRegion.width;
            var bottom = solveBlockRegion.Location.Y + solveBlockRegion.height;
            foreach (var reg in solveBlockRegions)
            {
                var regionRight = reg.Location.X + reg.width;
                // Bottom edges use MC15Top, while right edges use Location.X.
                var regionBottom = reg.MC15Top + reg.height;
                if (right < regionRight)
                {
                    right = regionRight;
                }

                if (bottom < regionBottom)
                {
                    bottom = regionBottom;
                }

                if (solveBlockRegion.Location.X > reg.Location.X)
                {
                    // The block's left edge moves to the leftmost member, and the width below is
                    // measured from that new edge.
                    solveBlockRegion.Location = new Point(reg.Location.X, solveBlockRegion.Location.Y);
                }
            }

            solveBlockRegion.SetWidth((float)(right - solveBlockRegion.Location.X));
            solveBlockRegion.SetHeight((float)(bottom - solveBlockRegion.Location.Y));
        }

        private static solveBlockRegionType CreateSolveBlockRegionType(worksheetRegionType region, worksheetRegionType solveBlockRegion)
        {
            // Member locations are stored relative to the block's top-left corner.
            var offset = (Vector)solveBlockRegion.Location;
            var solveBlockSubRegion = new solveBlockRegionType(region)
            {
                Location = region.Location - offset, S11NProvider = solveBlockRegion,
            };

            return solveBlockSubRegion;
        }

        private static void ResolveOverlaps(IList<worksheetRegionType> regions, int solveBlockRegionId, double gridCellSize)
        {
            ResolveOverlapsAbove(regions, solveBlockRegionId, gridCellSize);
            ResolveOverlapsBelow(regions, solveBlockRegionId, gridCellSize);
        }

        private static void ResolveOverlapsAbove(IList<worksheetRegionType> regions, int solveBlockRegionId, double gridCellSize)
        {
            var solveBlockRegion = regions[solveBlockRegionId];
            if (solveBlockRegionId > 0)
            {
                var regionAbove = regions[solveBlockRegionId - 1];
                if (solveBlockRegion.Location.Y < regionAbove.MC15Top + regionAbove.height)
                {
                    // Only the block moves. For example, with grid 10, an above-region bottom of
                    // 123 and a block Y of 105, the overlap of 18 rounds up to 20.
                    var offsetY = CeilingWithFactor(regionAbove.MC15Top + regionAbove.height - solveBlockRegion.Location.Y, gridCellSize);
                    solveBlockRegion.Location += new Vector(0, offsetY);
                }
            }
        }

        private static void ResolveOverlapsBelow(IList<worksheetRegionType> regions, int solveBlockRegionId, double gridCellSize)
        {
            var solveBlockRegion = regions[solveBlockRegionId];
            if (solveBlockRegionId < regions.Count - 1)
            {
                var regionBelow = regions[solveBlockRegionId + 1];
                if (solveBlockRegion.Location.Y + solveBlockRegion.height > regionBelow.Location.Y)
                {
                    // Leaves a gap of one grid cell. With block Y 100, height 55, grid 10 and the
                    // next region at 140, the offset is 25, rounded up to 30.
                    var offsetY = solveBlockRegion.Location.Y + solveBlockRegion.height + gridCellSize - regionBelow.Location.Y;
                    offsetY = CeilingWithFactor(offsetY, gridCellSize);

                    // Every later region moves by the same amount, so spacing among them is kept.
                    for (var i = solveBlockRegionId + 1; i < regions.Count; i++)
                    {
                        var region = regions[i];
                        region.Location += new Vector(0, offsetY);
                    }
                }
            }
        }

        private static double CeilingWithFactor(double value, double factor)
        {
            // Rounds up to a multiple of factor, for example 25 with factor 10 gives 30. A zero
            // factor gives a non-finite result.
            return Math.Ceiling(value / factor) * factor;
        }

        private static double FloorWithFactor(double value, double factor)
        {
            return Math.Floor(value / factor) * factor;
        }
    }
}
