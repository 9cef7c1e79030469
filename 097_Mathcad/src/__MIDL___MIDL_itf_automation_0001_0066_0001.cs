namespace Mathcad {
    
    
    /// <summary>
    /// Formats exported by Save As.  User can choose MathML or HTML.
    /// </summary>
    public enum __MIDL___MIDL_itf_automation_0001_0066_0001 {
        
        /// <summary>
        /// Use UI default
        /// </summary>
        mcDefaultFormat = 0,
        
        /// <summary>
        /// Prompt user for format
        /// </summary>
        mcPromptUser = 1,
        
        /// <summary>
        /// MathML 1.01
        /// </summary>
        mcMathML = 2,
        
        /// <summary>
        /// HTML?save math as MathML
        /// </summary>
        mcHtml = 3,
        
        /// <summary>
        /// Normal worksheet
        /// </summary>
        mcMcad6 = 4,
        
        /// <summary>
        /// Normal worksheet
        /// </summary>
        mcMcad7 = 5,
        
        /// <summary>
        /// Normal worksheet
        /// </summary>
        mcMcad8 = 6,
        
        /// <summary>
        /// Normal worksheet
        /// </summary>
        mcMcad2000 = 7,
        
        /// <summary>
        /// Normal worksheet
        /// </summary>
        mcMcad2001 = 8,
        
        /// <summary>
        /// Current worksheet
        /// </summary>
        mcMcadCurrentVersion = 9,
        
        /// <summary>
        /// Template
        /// </summary>
        mcTemplate = 10,
        
        /// <summary>
        /// Normal worksheet
        /// </summary>
        mcMcad2001i = 11,
        
        /// <summary>
        /// Normal worksheet
        /// </summary>
        mcMcad12 = 12,
        
        /// <summary>
        /// Normal xmcd file
        /// </summary>
        mcXMCD12 = 13,
        
        /// <summary>
        /// Zipped xmcd file
        /// </summary>
        mcXMCDZ12 = 14,
        
        /// <summary>
        /// xmcd topic file
        /// </summary>
        mcXMCT = 15,
        
        /// <summary>
        /// RTF format
        /// </summary>
        mcRTF = 16,
        
        /// <summary>
        /// Normal worksheet
        /// </summary>
        mcMcad11 = 17,
        
        /// <summary>
        /// Normal xmcd file
        /// </summary>
        mcXMCD13 = 18,
        
        /// <summary>
        /// Zipped xmcd file
        /// </summary>
        mcXMCDZ13 = 19,
        
        /// <summary>
        /// Normal xmcd file
        /// </summary>
        mcXMCD14 = 20,
        
        /// <summary>
        /// Zipped xmcd file
        /// </summary>
        mcXMCDZ14 = 21,
        
        /// <summary>
        /// Normal xmcd file
        /// </summary>
        mcXMCD15 = 22,
        
        /// <summary>
        /// Zipped xmcd file
        /// </summary>
        mcXMCDZ15 = 23,
        
        /// <summary>
        /// PDF output
        /// </summary>
        mcPDF = 24,
        
        /// <summary>
        /// Current version of xmcd.
        /// </summary>
        mcXMCD = 22,
        
        /// <summary>
        /// Current version of zipped xmcd file.
        /// </summary>
        mcXMCDZ = 23,
    }
    
    /// <summary>
    /// Options associated with exiting a Worksheet
    /// </summary>
    public enum __MIDL___MIDL_itf_automation_0001_0066_0002 {
        
        /// <summary>
        /// Save changes.
        /// </summary>
        mcSaveChanges = 0,
        
        /// <summary>
        /// Prompt to save changes (interactive mode only).
        /// </summary>
        mcPromptToSaveChanges = 1,
        
        /// <summary>
        /// Discard changes.
        /// </summary>
        mcDiscardChanges = 2,
    }
    
    /// <summary>
    /// Window state values. Maximized is 0, Minimized is 1 and Normal is 2. Because Maximized is 0,
    /// a default-initialized field of this type means Maximized, not Normal.
    /// </summary>
    public enum __MIDL___MIDL_itf_automation_0001_0066_0003 {
        mcMaximized = 0,
        mcMinimized = 1,
        mcNormal = 2,
    }
    
    /// <summary>
    /// Region type enum flags
    /// </summary>
    public enum __MIDL___MIDL_itf_automation_0001_0066_0004 {
        
        /// <summary>
        /// Normal text.
        /// </summary>
        mcTextRegion = 0,
        
        /// <summary>
        /// Math calculation.
        /// </summary>
        mcMathRegion = 1,
        
        /// <summary>
        /// A bitmap.
        /// </summary>
        mcBitmapRegion = 2,
        
        /// <summary>
        /// A metafile.
        /// </summary>
        mcMetafileRegion = 3,
        
        /// <summary>
        /// An opaque OLE component.
        /// </summary>
        mcOLERegion = 4,
        
        /// <summary>
        /// An external Worksheet
        /// </summary>
        mcIncludeRegion = 5,
    }
    
    /// <summary>
    /// Worksheet Options
    /// </summary>
    public enum __MIDL___MIDL_itf_automation_0001_0066_0005 {
        
        /// <summary>
        /// True or False.
        /// </summary>
        mcAutocalc = 0,
    }
    
    /// <summary>
    /// Application Options
    /// </summary>
    public enum __MIDL___MIDL_itf_automation_0001_0066_0006 {
        
        /// <summary>
        /// True or False; boolean.
        /// </summary>
        mcShowMessageBoxes = 0,
    }
    
    /// <summary>
    /// Metadata custom items
    /// </summary>
    public enum __MIDL___MIDL_itf_automation_0001_0066_0007 {
        
        /// <summary>
        /// Text item
        /// </summary>
        mcCMTText = 0,
        
        /// <summary>
        /// Date item
        /// </summary>
        mcCMTDate = 1,
        
        /// <summary>
        /// Number item
        /// </summary>
        mcCMTNumber = 2,
        
        /// <summary>
        /// Yes or no item
        /// </summary>
        mcCMTYesNo = 3,
    }
}
