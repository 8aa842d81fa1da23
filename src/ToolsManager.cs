/*
 * Reads an XML list of flood tools and plugs their data and GUI assemblies into the controller.
 * LoadToolConfig must run first: it fills the tool list with the included tools and makes their
 * DLL paths absolute. RegisterTools then loads each pair of assemblies, adds a data object for
 * each matching type to the root along with its sync points, and passes the GUI types to the
 * controller. After that it reloads the root's file. AddNewTool appends a tool and rewrites the
 * config file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.DHIfl;

using System.Linq;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    public class ToolsManager
    {
        private const string ToolsConfigFileName = @"Templates\FloodWorkBench\FloodToolsConfig.xml";

        /// <summary>
        /// Null until LoadToolConfig or AddNewTool runs. After loading it holds only included tools
        /// whose DLLs were found.
        /// </summary>
        private List<FloodTool> m_toolList;
        /// <summary>
        /// Every tool from the config, excluded ones too, so that AddNewTool can write them all
        /// back.
        /// </summary>
        private List<FloodTool> m_configTools = new List<FloodTool>();
        private FloodWorkbenchEditorGuiController m_controller;

        public ToolsManager(FloodWorkbenchEditorGuiController controller)
        {
            this.m_controller = controller;
        }

        public void RegisterTools()
        {
            if (m_toolList == null || m_toolList.Count < 1)
                return;
            // The filter matters for tools added through AddNewTool, which skip LoadToolConfig's
            // check. Include is matched ignoring case, and a null value throws here.
            m_toolList.FindAll(t => t.IsIncluded.ToLower() == "yes").ForEach( ft=>
            {
                // Assembly.LoadFile needs an absolute path, which LoadToolConfig supplies. A tool
                // added by AddNewTool uses its path as given.
                var dataDll = Assembly.LoadFile(ft.DataDllPath);
                var types = dataDll.GetExportedTypes();
                foreach (Type type in types)
                {
                    // Only types whose direct base is ToolsPfsBase qualify. Each one needs a
                    // public constructor that takes the root alone, or CreateInstance throws.
                    if (type.BaseType == typeof(ToolsPfsBase))
                    {
                        var toolsPfs = Activator.CreateInstance(type, m_controller.Root) as ToolsPfsBase;
                        m_controller.Root.AddChild(toolsPfs);
                        var syncPointNames = toolsPfs.GetSyncStringList();
                        foreach (var sn in syncPointNames)
                        {
                            m_controller.Syncer.AddSyncPoint(sn);
                        }
                    }
                }

                var guiDll = Assembly.LoadFile(ft.GuiDllPath);
                var guiTypes = new List<Type>();
                foreach (Type type in guiDll.GetExportedTypes())
                {
                    // The same direct-base rule applies here. The list, possibly empty, is handed
                    // over once per tool.
                    if (type.BaseType == typeof(TabularControlBase) || type.BaseType == typeof(PropertyControlBase))
                    {
                        guiTypes.Add(type);
                    }
                }
                m_controller.AddAssemblyTypes(guiTypes);
            });


            // The root file is reloaded only after every tool's objects have been added, and only
            // when the root has a file name.
            if (!string.IsNullOrEmpty(m_controller.Root.FileName))
                m_controller.Root.Load(m_controller.Root.FileName);
        }

        /// <summary>
        /// Stops at the first included tool with a missing DLL and returns false; tools checked
        /// before that one stay in the list. errorMsg is written only on failure.
        /// </summary>
        public bool LoadToolConfig(ref string errorMsg)
        {
            bool rst = true;
            var FloodToolsFile = GetToolConfigFilePath();
            if (!File.Exists(FloodToolsFile))
            {
                errorMsg = "Tool config file does not exist.";
                return false;
            }

            var serializer = new XmlSerializer(typeof (ToolCollection));
            using FileStream fs = new FileStream(FloodToolsFile, FileMode.Open, FileAccess.Read);
            XmlReader reader = XmlReader.Create(fs);
            var tc = (ToolCollection)serializer.Deserialize(reader);
            // The using declaration disposes the stream again at method end; this Close releases
            // the file earlier.
            fs.Close();
            m_toolList = new List<FloodTool>();
            m_configTools = tc.Tools.ToList();

            var tools = tc.Tools.ToList().FindAll(t => t.IsIncluded.ToLower() == "yes");
            foreach (var tool in tools)
            {
                var dataDllFile = GetFloodToolFilename(tool.DataDllPath);
                if (!File.Exists(dataDllFile))
                {
                    errorMsg = "The Data Dll does not exist for tool " + tool.ToolName + ": " + dataDllFile;
                    rst = false;
                    break;
                }
                // Both lists share the same FloodTool objects, so this absolute path also lands in
                // m_configTools and is what AddNewTool later writes back.
                tool.DataDllPath = dataDllFile;

                var guiDllFile = GetFloodToolFilename(tool.GuiDllPath);
                if (!File.Exists(guiDllFile))
                {
                    errorMsg = "The Gui Dll does not exist for tool " + tool.ToolName + ": " + guiDllFile;
                    rst = false;
                    break;
                }
                tool.GuiDllPath = guiDllFile;
                m_toolList.Add(tool);
            }

            return rst;
        }





        /// <summary>
        /// Path.Combine returns filePath unchanged when it is already rooted, so absolute entries
        /// keep their value.
        /// </summary>
        private string GetFloodToolFilename(string filePath)
        {
            var basePath = AppDomain.CurrentDomain.BaseDirectory;
            return Path.Combine(basePath, filePath);
        }

        private string GetToolConfigFilePath()
        {
            var path = "";
            LANNOLORConfigFiles.GetProgramPath(LANNOLORProductAreas.StandardProductRequired, ToolsConfigFileName, out path);
            return path;
        }

        /// <summary>
        /// Adds the tool to the in-memory list and rewrites the whole config file from every tool the
        /// config listed, excluded ones included, with the new one at the end. The file is written
        /// under the application base directory, which can be a different place from the path
        /// LoadToolConfig reads.
        /// </summary>
        public void AddNewTool(FloodTool ft)
        {
            // If no config has been loaded yet, m_configTools is empty and the rewritten file
            // holds only this tool.
            if (m_toolList == null)
                m_toolList = new List<FloodTool>();
            m_toolList.Add(ft);
            m_configTools.Add(ft);

            var tc = new ToolCollection();
            tc.Tools = m_configTools.ToArray();

            var FloodToolsFile = GetFloodToolFilename(ToolsConfigFileName);
            var serializer = new XmlSerializer(typeof(ToolCollection));
            // FileMode.Create truncates any existing file, so the whole config is replaced.
            FileStream fs = new FileStream(FloodToolsFile, FileMode.Create);
            XmlWriter writer = XmlWriter.Create(fs);
            serializer.Serialize(writer, tc);
            fs.Close();
        }
    }

    /// <summary>
    /// Element names differ from property names: Name maps to ToolName and Include to IsIncluded,
    /// whose text is compared with "yes".
    /// </summary>
    [XmlRoot( ElementName = "Tool")]
    public class FloodTool
    {
        [XmlElement( ElementName = "Name")]
        public string ToolName { get; set; }
        [XmlElement( ElementName = "DataDllPath")]
        public string DataDllPath { get; set; }
        [XmlElement( ElementName = "GuiDllPath")]
        public string GuiDllPath { get; set; }
        [XmlElement( ElementName = "Include")]
        public string IsIncluded { get; set; }
    }



    [XmlRoot( ElementName = "FloodToolsConfig")]
    public class ToolCollection
    {
        [XmlArray("Tools")]
        [XmlArrayItem("Tool")]
        public FloodTool[] Tools { get; set; }
    }

}
