/*
 * Browses an OPC UA server's address space through a client session and turns the references it
 * finds into trees of IOpcUaNode objects, whose NodeInfo and descriptors carry identifiers, type
 * details and separator-joined path names. BrowseOpcTreeAsyn resets the ignored-node list, the
 * name cache and the shared OpcUaTagDescriptors instance, then on a worker task browses from the
 * Objects folder and adds every node gathered in a NodeId-keyed dictionary to those descriptors.
 * BuildOpcUaNodeTree browses one node through OpcUaWrapper and passes the references to its
 * overload, which creates a child per reference according to its node class, reads attributes for
 * variables, and adds the result of RecursiveCracking for each child. BuildOpcUaNode fills a
 * single node from the references of one NodeId, and RetrieveOpcStructureAsync builds a
 * lazy-browse extraction result for one node. The browse and read calls use the session field
 * assigned through Session, so it has to be set before any of them run.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Opc.Ua;
using Opc.Ua.Client;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    public partial class OpcFoundationUaNodeExtractor : IOpcUaNodeExtractor
    {
        /// <summary>
        /// Equals the number of entries in attributesToRead (NodeId, NodeClass, BrowseName,
        /// DisplayName, DataType, UserAccessLevel, ValueRank), so the two must be changed together.
        /// </summary>
        private const int NumOfAttributesRead = 7;
        private const int NumOfAttributesSelectBrowse = 4;

        private const int keepAliveInterval = 2000;

        private static readonly log4net.ILog Log = LogManager.GetLogger(
            System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Bitwise OR of five NodeClass flags; InitBrowseDescriptionLinkedToTypes puts it on every
        /// BrowseDescription, so a browse built there returns only Object, Variable, Method,
        /// ObjectType and VariableType targets and leaves out classes such as ReferenceType,
        /// DataType and View.
        /// </summary>
        private static readonly uint nodeClassMask = (uint)(
                                                        NodeClass.Object |
                                                        NodeClass.Variable |
                                                        NodeClass.Method |
                                                        NodeClass.ObjectType |
                                                        NodeClass.VariableType);

        /// <summary>
        /// Attribute ids in a fixed order; a consumer that matches read results to attributes by
        /// position depends on this order and on the count in NumOfAttributesRead.
        /// </summary>
        private static readonly uint[] attributesToRead =
        {
            Opc.Ua.Attributes.NodeId,
            Opc.Ua.Attributes.NodeClass,
            Opc.Ua.Attributes.BrowseName,
            Opc.Ua.Attributes.DisplayName,
            Opc.Ua.Attributes.DataType,
            Opc.Ua.Attributes.UserAccessLevel,
            Opc.Ua.Attributes.ValueRank
        };

        /// <summary>
        /// Guards ignoredNodes, since ClearIgnoredNodes, AddIgnoredNodes and
        /// IgnoredNodesInfoToArray can run on different threads while a browse runs on the task
        /// started by BrowseOpcTreeAsyn.
        /// </summary>
        private readonly object lockIgnoredNodes = new object();

        private readonly IOpcUaServerConnection serverConnection;
        private readonly IList<IgnoredNodeInfo> ignoredNodes;
        private readonly IInformationProgressService progressService;

        /// <summary>
        /// Keyed by NodeId and thread-safe on its own, so it needs no lock when touched from the
        /// worker task.
        /// </summary>
        private readonly ConcurrentDictionary<NodeId, NodeIdAttributeEntry> attributeCache;
        private readonly string controllerName;
        private readonly string controllerID;

        // folder scope if true, or controller scope if false
        private readonly bool keepStructure;

        /// <summary>
        /// Starts empty and is reset to an empty array in the constructor, in ClearIgnoredNodes and
        /// in BrowseOpcTreeAsyn, so each new browse starts without names from the one before.
        /// </summary>
        private string[] attributeNamesCache;
        /// <summary>
        /// Backing field of Session; the browse methods read it directly for TypeTree, NodeCache,
        /// References and the connection check, and wrap it in an OpcUaSession when it is not one
        /// already.
        /// </summary>
        private ISession session;

        private static readonly NodeId[] referenceTypeIdsToBrowse;
        private static readonly NodeId[] referenceTypeIdsToFollow;

        /// <summary>
        /// Resolves the progress service once from the service container here; the controller name,
        /// controller ID and keepStructure flag are fixed for the life of the extractor and decide
        /// how display names are built.
        /// </summary>
        public OpcFoundationUaNodeExtractor(
            IOpcUaServerConnection opcUaServerConnection,
            string controllerName,
            string controllerID,
            bool keepStructure)
        {
            serverConnection = opcUaServerConnection;
            attributeNamesCache = Array.Empty<string>();
            ignoredNodes = new List<IgnoredNodeInfo>();
            attributeCache = new ConcurrentDictionary<NodeId, NodeIdAttributeEntry>();
            progressService = Core.Api.Service.ServiceContainerCF.GetService<IInformationProgressService>();
            this.controllerName = controllerName;
            this.controllerID = controllerID;
            this.keepStructure = keepStructure;
        }

        public ISession Session
        {
            get => session;
            set => session = value;
        }

        /// <summary>
        /// Passes the identifier, browse name, namespace index, IdType as text and display text
        /// positionally, so the argument order has to match the OpcUaNodeBrowseInfo constructor.
        /// </summary>
        private static OpcUaNodeBrowseInfo CreateOpcUaNodeBrowseInfoFromRefDescr(ReferenceDescription nodeDescription)
        {
            return new OpcUaNodeBrowseInfo(
                nodeDescription.NodeId.Identifier,
                nodeDescription.BrowseName.Name,
                nodeDescription.NodeId.NamespaceIndex,
                nodeDescription.NodeId.IdType.ToString(),
                nodeDescription.DisplayName.Text);
        }

        /// <summary>
        /// Builds one forward BrowseDescription per reference type given, each including subtypes,
        /// limited to nodeClassMask and asking for all result fields; with no reference types the
        /// collection comes back empty.
        /// </summary>
        private static BrowseDescriptionCollection InitBrowseDescriptionLinkedToTypes(
            NodeId nodeId,
            params NodeId[] referenceTypeIds)
        {
            var browseDescrCollection = new BrowseDescriptionCollection();
            foreach (var rt in referenceTypeIds)
            {
                var description = new BrowseDescription
                                      {
                                          NodeId = nodeId,
                                          BrowseDirection = BrowseDirection.Forward,
                                          ReferenceTypeId = rt,
                                          IncludeSubtypes = true,
                                          NodeClassMask = nodeClassMask,
                                          ResultMask = (uint)BrowseResultMask.All
                                      };
                browseDescrCollection.Add(description);
            }

            return browseDescrCollection;
        }

        /// <summary>
        /// Builds a type name under the OpcUaDataTypes namespace from the built-in type name and
        /// adds "[]" when the value rank is OneOrMoreDimensions (0) or higher. For
        /// BuiltInType.Int32 with ValueRank 1 the name ends in "OpcUaDataTypes.Int32[]".
        /// Type.GetType with a name that is not assembly-qualified searches only the calling
        /// assembly and the core library and returns null when the type is not there, so callers
        /// can get a null Type.
        /// </summary>
        private static Type GetTypeFromDataTypeTree(TypeInfo typeInfo)
        {
            var type = "Peldevio.ApplicationFramework.Tools.DataSourceEditor.OpcUaTags.OpcUaServerExplorer.OpcUaDataTypes.";
            var dataType = typeInfo.BuiltInType.ToString();

            if (typeInfo.ValueRank >= ValueRanks.OneOrMoreDimensions)
            {
                dataType += "[]";
            }

            return Type.GetType(type + dataType);
        }

        /// <summary>
        /// Only NodeInfo is filled here; the node gets no descriptor, children or error code.
        /// </summary>
        private static IOpcUaNode CreateOpcUaNode(ReferenceDescription refDescr)
        {
            var opcUaNode = new OpcUaNode
                                {
                                    NodeInfo = CreateOpcUaNodeInfo(refDescr)
                                };

            return opcUaNode;
        }

        /// <summary>
        /// Copies the browse name with its namespace index, the display text and the parts of the
        /// expanded NodeId (identifier, IdType as text, namespace URI and index, server index) into
        /// a new info object.
        /// </summary>
        private static OpcUaNodeInfo CreateOpcUaNodeInfo(ReferenceDescription nodeDescription)
        {
            return new OpcUaNodeInfo
                       {
                           BrowseName = nodeDescription.BrowseName.Name,
                           BrowseNameNamespaceIndex = nodeDescription.BrowseName.NamespaceIndex,
                           DisplayName = nodeDescription.DisplayName.Text,
                           Identifier = nodeDescription.NodeId.Identifier,
                           IdType = nodeDescription.NodeId.IdType.ToString(),
                           NamespaceUri = nodeDescription.NodeId.NamespaceUri,
                           NamespaceIndex = nodeDescription.NodeId.NamespaceIndex,
                           ServerIndex = nodeDescription.NodeId.ServerIndex,
                       };
        }

        // Need to spawn a long running task to get OPC UA server info
        private async Task BrowseOpcTreeAsyn()
        {
           // Progress is reported before the caches are cleared and again, with different
           // arguments, once the tree has been added.
           progressService.ProcessProgress(2, 0, 4);
            ClearIgnoredNodes();
            attributeNamesCache = Array.Empty<string>();

            // The descriptor instance is used with null-conditional calls throughout, so a null
            // instance skips the clear and the add but still lets the browse run; clearing first
            // keeps entries of an earlier browse from mixing with the new ones.
            var descriptors = OpcUaTagDescriptors.GetInstance;
            descriptors?.Clear<OpcUaTagDescriptors>();
            // The browse runs on a thread-pool task and is awaited, so the caller resumes only
            // after the whole tree has been built or the warning has been shown.
            await Task.Run(
                async () =>
                    {
                        // This checks the session held by serverConnection, while the browse calls
                        // below use the session field of this class.
                        if (serverConnection?.Session != null)
                        {
                            // Collects every node created during the recursion under its NodeId;
                            // only the dictionary's values, not a tree root, are added to the
                            // descriptors.
                            var root = new Dictionary<NodeId, IOpcUaNode>();
                            // Starts at the standard Objects folder with no parent node.
                            await BuildOpcUaNodeTree(ObjectIds.ObjectsFolder, null, root);

                            descriptors?.AddRange(root.Values);
                            progressService.ProcessProgress(3, 4, 4);

                            // Reports progress once more with a single argument after the tree has
                            // been added.
                            progressService.ProcessProgress(0);
                        }
                        else
                        {
                            // Without a session nothing is browsed: the warning is logged and a
                            // message box is shown, and the descriptors stay cleared.
                            Log.Warn(Properties.Resources.ErrorNoSessionToOpcServer);
                            System.Windows.MessageBox.Show(
                                Properties.Resources.ErrorNoSessionToOpcServer,
                                string.Empty,
                                System.Windows.MessageBoxButton.OK,
                                System.Windows.MessageBoxImage.Warning);
                        }
                    });
        }

        /// <summary>
        /// Also empties attributeNamesCache, so callers reset both caches with one call.
        /// </summary>
        private void ClearIgnoredNodes()
        {
            attributeNamesCache = Array.Empty<string>();
            lock (lockIgnoredNodes)
            {
                ignoredNodes.Clear();
            }
        }

        /// <summary>
        /// Appends under the same lock that Clear and the array copy use, so an add never
        /// interleaves with them.
        /// </summary>
        private void AddIgnoredNodes(IgnoredNodeInfo item)
        {
            lock (lockIgnoredNodes)
            {
                ignoredNodes.Add(item);
            }
        }

        /// <summary>
        /// Copies the list into an array under the lock, giving callers a snapshot that later adds
        /// or clears do not change; an empty list yields an empty array.
        /// </summary>
        private IgnoredNodeInfo[] IgnoredNodesInfoToArray()
        {
            lock (lockIgnoredNodes)
            {
                var index = 0;
                var count = ignoredNodes.Count;
                var ignoredInfo = new IgnoredNodeInfo[count];

                foreach (var input in ignoredNodes)
                {
                    ignoredInfo[index] = input;
                    index += 1;
                }

                return ignoredInfo;
            }
        }

        /// <summary>
        /// Joins the names from the root down with the separator placed before each name, so a
        /// non-empty result starts with the separator. For a chain Root, A, B and separator "." the
        /// result is ".Root.A.B"; a null descriptor yields an empty string.
        /// </summary>
        private string GetFolderPath(IOpcUaParentDescriptor descriptor, string pathSeparator)
        {
            if (descriptor == null)
            {
                return string.Empty;
            }

            var path = new StringBuilder();

            this.GetFolderPathPrivate(descriptor, pathSeparator, path, true);

            return path.ToString();
        }

        /// <summary>
        /// Same walk as GetFolderPath but with the separator after each name, so a non-empty result
        /// ends with the separator. For the chain Root, A, B and separator "." the result is
        /// "Root.A.B."; a null descriptor yields an empty string.
        /// </summary>
        private string GetParentPath(IOpcUaParentDescriptor descriptor, string pathSeparator)
        {
            if (descriptor == null)
            {
                return string.Empty;
            }

            var path = new StringBuilder();

            this.GetFolderPathPrivate(descriptor, pathSeparator, path, false);

            return path.ToString();
        }

        /// <summary>
        /// Recurses to the root first and appends on the way back, which puts names in root-to-leaf
        /// order; stopBeforeLast only chooses whether the separator goes before (true) or after
        /// (false) each name. Recursion depth equals the number of parent levels.
        /// </summary>
        private void GetFolderPathPrivate(IOpcUaParentDescriptor descriptor, string pathSeparator, StringBuilder path, bool stopBeforeLast)
        {
            if (descriptor == null)
            {
                return;
            }

            // The recursive call has to come before the appends below, otherwise the path would be
            // built leaf first.
            this.GetFolderPathPrivate(descriptor.ParentDescriptor, pathSeparator, path, stopBeforeLast);

            if (stopBeforeLast)
            {
                path.Append(pathSeparator);
            }

            path.Append(descriptor.Name);

            if (!stopBeforeLast)
            {
                path.Append(pathSeparator);
            }
        }

        // This method is used while preparing converter windows. It shall provide
        // basic information for OpcUaNodeInfo, so the Display Name field can be populated.
        private async Task<IOpcUaNode> BuildOpcUaNode(NodeId nodeId, IOpcUaParentDescriptor desc = null)
        {
            // Only the one given NodeId is browsed, so refResults below holds a single entry and
            // index 0 is read.
            var references = new ReferenceDescriptionCollection();
            var nodeIdsToBrowse = new NodeIdCollection()
                                      {
                                          nodeId
                                      };

            // One node object is reused for every reference below, so each reference that gets
            // through overwrites the descriptor and NodeInfo fields of the one before.
            var node = new OpcUaNode
            {
                NodeInfo = new OpcUaNodeInfo()
            };

            // Without a connected session the node comes back with an empty NodeInfo and a
            // descriptor pointing to it, so callers still get a descriptor.
            if (session == null || session.Connected == false)
            {
                node.Descriptor = new OpcUaNodeDescriptor
                {
                    NodeInfo = node.NodeInfo
                };

                return node;
            }

            var refResults =
                await OpcUaWrapper.BrowseOpcStruct((Session as OpcUaSession) ?? new OpcUaSession(session), nodeIdsToBrowse);
            var status = refResults[0].StatusCode;

            references.AddRange(refResults[0].References);

            // A bad browse status is stored on the node, but the loop still processes whatever
            // references were returned.
            if (StatusCode.IsBad(status))
            {
                node.ErrorCode = status.Code;
            }

            // Looked up once before the loop and used to test each variable's type definition.
            var referenceType = session.TypeTree.FindReferenceType(Opc.Ua.ReferenceTypes.Organizes);

            foreach (var refDescr in references)
            {
                var sessionReference = session.References;

                switch (refDescr.NodeClass)
                {
                    case NodeClass.Object:
                        // After the loop, HasChildren reflects the last reference handled: objects
                        // and other classes set it to true, an accepted variable sets it to false.
                        node.HasChildren = true;

                        // GetParentPath ends in the separator when non-empty, and fullPath adds
                        // another one. With parents P and Q and separator s, parentPath is "PsQs",
                        // fullPath is "PsQssName" and DisplayName is "PsQssName"; with no parent
                        // both are the bare display name.
                        var parentPath = this.GetParentPath(desc, StringConstants.ObjectNameSeparator);
                        var fullPath = this.GetParentPath(desc, StringConstants.ObjectNameSeparator) 
                            + (String.IsNullOrEmpty(parentPath) ? "" : StringConstants.ObjectNameSeparator) 
                                       + refDescr.DisplayName;

                        node.Descriptor = new OpcUaNodeDescriptor
                                              {
                                                  ParentDescriptor = desc,
                                                  DisplayName = String.IsNullOrEmpty(parentPath) ? refDescr.DisplayName.Text : parentPath + StringConstants.ObjectNameSeparator + refDescr.DisplayName.Text,
                                                  NodeInfo = node.NodeInfo
                                              };

                        node.NodeInfo.BrowseName = refDescr.BrowseName.Name;
                        node.NodeInfo.BrowseNameNamespaceIndex = refDescr.BrowseName.NamespaceIndex;
                        node.NodeInfo.DisplayName = node.Descriptor.DisplayName;
                        node.NodeInfo.Identifier = refDescr.NodeId.Identifier;
                        node.NodeInfo.IdType = refDescr.NodeId.IdType.ToString();
                        node.NodeInfo.NamespaceUri = refDescr.NodeId.NamespaceUri;
                        node.NodeInfo.NamespaceIndex = refDescr.NodeId.NamespaceIndex;
                        node.NodeInfo.ServerIndex = refDescr.NodeId.ServerIndex;

                        // assure each folder has a unique path
                        if (!String.IsNullOrWhiteSpace(fullPath))
                        {
                            // AddFullPath returning -1 means the path is already registered; the
                            // error is logged and the loop moves to the next reference, while the
                            // descriptor and info set above stay on the node.
                            if (node.Descriptor.AddFullPath(fullPath, true) == -1)
                            {
                                Log.Error($"item source '{fullPath}' already used, ignoring '{desc}' -> '{references}'.");
                                continue;
                            }
                        }

                        break;

                    // The type definition is taken from the session's node cache; when it is not
                    // cached, the type definition is browsed and a VariableTypeNode carrying only
                    // the browsed DataType is used instead.
                    case NodeClass.Variable:
                        var refTypeIrDrType =
                            session.NodeCache.Find(refDescr.TypeDefinition) as TypeNode;

                        if (refTypeIrDrType == null)
                        {
                            var nodeTypeExtractResultElement =
                                await OpcUaWrapper.BrowseOpcStruct((Session as OpcUaSession) ?? new OpcUaSession(session), new NodeIdCollection() { refDescr.TypeDefinition });

                            refTypeIrDrType ??= new VariableTypeNode
                            {
                                DataType = nodeTypeExtractResultElement?.FirstOrDefault()?.Node?.DataType
                            };
                        }

                        var dataType = session.TypeTree.GetExpandedDataType(refDescr.TypeDefinition);

                        // A variable is skipped only when all three hold: its type definition is
                        // not of the Organizes reference type, its reference type is not under
                        // References, and its data type is not Boolean. BuildOpcUaNodeTree uses a
                        // different, two-part test joined with OR.
                        if (!session.TypeTree.IsTypeOf(refTypeIrDrType.NodeId, referenceType) &&
                            !sessionReference.IsTypeOf(refDescr.ReferenceTypeId, Opc.Ua.ReferenceTypes.References) &&
                            dataType.BuiltInType != BuiltInType.Boolean)
                        {
                            break;
                        }

                        // Reads this variable's attributes through the wrapper with an extra
                        // argument of 4000; a bad overall status stops handling of this reference
                        // after a debug log.
                        var readResult =
                            await OpcUaWrapper.ReadAttributes(
                                (Session as OpcUaSession) ?? new OpcUaSession(session),
                                refDescr.NodeId,
                                4000);
                        var attributes = readResult.ToOpcUADataValue();

                        if (StatusCode.IsBad(attributes.StatusCode))
                        {
                            Log.Debug(nodeId + " " + refDescr.DisplayName.Text + " " + attributes.StatusCode);
                            break;
                        }

                        // Write and history access are found by checking whether the text form of
                        // the access-level enum contains the names CurrentWrite and HistoryRead,
                        // so both results are nullable booleans and depend on how that enum
                        // renders combined values.
                        var accessLevelValue = attributes.GetDataValueIndex(Opc.Ua.Attributes.UserAccessLevel);
                        var currentAccessLevel = (AccessLevels)accessLevelValue.Value;
                        var accessLevelStr = ((AccessLevels)currentAccessLevel).ToString();
                        var userWriteValue = accessLevelStr?.Contains(AccessLevels.CurrentWrite.ToString());
                        var hasHistoryRead = accessLevelStr?.Contains(AccessLevels.HistoryRead.ToString());
                        var openType = BuiltInType.String;
                        var valueRankValue = attributes.GetDataValueIndex(Opc.Ua.Attributes.ValueRank);
                        // A missing ValueRank value is treated as Scalar.
                        var valueRank = valueRankValue.Value == null
                                            ? ValueRanks.Scalar
                                            : (int)valueRankValue.Value;

                        // For ExtensionObject data types, openType first takes the built-in type
                        // of the first enum value when there are any, then follows the first
                        // forward HasSubtype reference from node to node in the node cache; it
                        // ends as the built-in type of the last node reached. The walk stops when
                        // a node has no forward HasSubtype reference or its target is missing from
                        // the cache or has a bad status.
                        if (dataType.BuiltInType == BuiltInType.ExtensionObject)
                        {
                            if (dataType.EnumValues != null)
                            {
                                openType = dataType.EnumValues[0].Value.BuiltInType;
                            }

                            var uaExpandedNode = session.NodeCache.Find(dataType.NodeId) as UaDataTypeNode;

                            while (uaExpandedNode != null)
                            {
                                openType = uaExpandedNode.BuiltInType;
                                var isFound = false;

                                foreach (var inverseReference in uaExpandedNode.References)
                                {
                                    if (inverseReference.ReferenceTypeId != ReferenceTypeIds.HasSubtype ||
                                        inverseReference.IsInverse)
                                    {
                                        continue;
                                    }

                                    isFound = true;
                                    var referenceNode =
                                        session.NodeCache.Find(inverseReference.TargetId) as UaDataTypeNode;

                                    if (referenceNode == null || StatusCode.IsBad(referenceNode.StatusCode))
                                    {
                                        Log.Debug(
                                            $"Session_DeepBrowse referenceNode == null or !StatusCode.IsBad(node.StatusCode), NodeId={refDescr.NodeId}");
                                        Log.Debug(
                                            $"                                  referenceNode == null? {((referenceNode == null) ? 1 : 0)}");

                                        Log.Debug(
                                            $"    referenceNode == null? {((referenceNode == null) ? 1 : 0)}, StatusCode {((referenceNode == null || StatusCode.IsBad(referenceNode.StatusCode)) ? 1 : 0)} ({referenceNode?.StatusCode.ToString()}), Identifier {((referenceNode == null) ? string.Empty : referenceNode.NodeId.Identifier.ToString())}, IdType {((referenceNode == null) ? string.Empty : referenceNode.NodeId.IdType.ToString())}");

                                        break;
                                    }

                                    openType = referenceNode.BuiltInType;
                                    uaExpandedNode = referenceNode;
                                    break;
                                }

                                if (!isFound)
                                {
                                    break;
                                }
                            }
                        }

                        // The declared type is Variant unless the value rank is OneDimension (1),
                        // in which case it is Enumeration. Inside this case refDescr.NodeClass is
                        // Variable, so HasRef is set to false for non-1-D values and left
                        // unchanged for 1-D ones.
                        var type = BuiltInType.Variant;

                        if (valueRank != ValueRanks.OneDimension)
                        {
                            node.HasRef = refDescr.NodeClass == NodeClass.VariableType;
                        }
                        else
                        {
                            type = BuiltInType.Enumeration;
                        }

                        // Marks the node as a file when the variable's type definition is the
                        // standard FileType.
                        if (refDescr.TypeDefinition == Opc.Ua.ObjectTypeIds.FileType)
                        {
                            node.IsFile = true;
                        }

                        // With a null desc, GetParentPath returns an empty string, so every
                        // variable reference is skipped here and only objects and other classes
                        // can set the descriptor.
                        parentPath = this.GetParentPath(desc, StringConstants.ObjectNameSeparator);
                        // don't create paths with blank nodes (unnamed folders)
                        if (string.IsNullOrWhiteSpace(parentPath)) { continue; }
                        // parentPath is never empty at this point, so the separator is always
                        // inserted, giving the same doubled separator as in the Object case.
                        fullPath = this.GetParentPath(desc, StringConstants.ObjectNameSeparator)
                            + (String.IsNullOrEmpty(parentPath) ? "" : StringConstants.ObjectNameSeparator)
                                       + refDescr.DisplayName;

                        node.HasChildren = false;

                        node.Descriptor = new OpcUaNodeDescriptor
                                              {
                                                  ParentDescriptor = desc,
                                                  DisplayName = String.IsNullOrEmpty(parentPath) ? refDescr.DisplayName.Text : parentPath + StringConstants.ObjectNameSeparator + refDescr.DisplayName.Text,
                                                  NodeInfo = node.NodeInfo
                                              };

                        // ArrayDimensions is not among the entries of attributesToRead, so this
                        // depends on what the wrapper's read returns for that attribute.
                        node.NodeInfo.ArrayDimensions = attributes.GetDataValueIndex(Opc.Ua.Attributes.ArrayDimensions).Value;
                        node.NodeInfo.BrowseName = refDescr.BrowseName.Name;
                        node.NodeInfo.BrowseNameNamespaceIndex = refDescr.BrowseName.NamespaceIndex;
                        node.NodeInfo.DisplayName = node.Descriptor.DisplayName;
                        node.NodeInfo.HasHistoryRead = hasHistoryRead;
                        node.NodeInfo.Identifier = refDescr.NodeId.Identifier;
                        node.NodeInfo.IdType = refDescr.NodeId.IdType.ToString();
                        node.NodeInfo.NamespaceUri = refDescr.NodeId.NamespaceUri;
                        node.NodeInfo.NamespaceIndex = refDescr.NodeId.NamespaceIndex;
                        node.NodeInfo.ServerIndex = refDescr.NodeId.ServerIndex;
                        node.NodeInfo.UserAccessLevel = (AccessLevel)currentAccessLevel;
                        node.NodeInfo.UserWriteValue = userWriteValue;
                        node.NodeInfo.OpenType = openType.ToString();
                        // Only Variant or Enumeration reaches this call, so Type comes from one of
                        // those two names in the OpcUaDataTypes namespace, or null if it cannot be
                        // resolved.
                        node.NodeInfo.Type = GetTypeFromDataTypeTree(new TypeInfo(type));
                        node.NodeInfo.UaDataTypeId = dataType.NodeId.Identifier.ToString();
                        node.NodeInfo.UaDataType = dataType.BuiltInType.ToString();
                        node.NodeInfo.ValueRank = valueRank;
                        node.NodeInfo.UaArrayDimensions = attributes.GetDataValueIndex(Opc.Ua.Attributes.ArrayDimensions).Value?.ToString();
                        node.NodeInfo.UaAccessLevel = currentAccessLevel;

                        // Good if the full path does not already exist
                        // avoids collisions
                        if (node.Descriptor.AddFullPath(fullPath, true) == -1)
                        {
                            Log.Error($"item source '{fullPath}' already used, ignoring '{desc}' -> '{references}'.");
                            continue;
                        }

                        break;

                    // Any other class allowed by the browse (such as Method, ObjectType or
                    // VariableType) only marks the node as having children.
                    default:
                        node.HasChildren = true;
                        break;
                }
            }

            return node;
        }

        /// <summary>
        /// In folder scope (keepStructure) the name is the parent names joined without a separator
        /// followed by name. Otherwise it is the controller ID, or the controller name when the ID
        /// is empty, then the separator, then the parent path plus name with its first
        /// separator-length characters removed; Substring throws if that combined text is shorter
        /// than the separator.
        /// </summary>
        private void SetDisplayName(OpcUaNodeInfo nodeInfo, IOpcUaParentDescriptor parentDescriptor, string name)
        {
            string separator;

            if (keepStructure)
            {
                separator = string.Empty;
                nodeInfo.DisplayName = GetFolderPath(parentDescriptor, separator) + name;
                return;
            }

            separator = StringConstants.ObjectNameSeparator;
            var displayName = (controllerID.IsNotNullOrEmpty() ? controllerID : controllerName)
                + separator
                + (GetParentPath(parentDescriptor, separator) + name).Substring(separator.Length);
            nodeInfo.DisplayName = displayName;
        }

        /// <summary>
        /// Browses nodeId, records a bad status on the node, and lets the overload create the
        /// children, starting a new loop-detection set when none is passed. doChildNodes does not
        /// stop the recursion; it only makes the method return true, and otherwise the result is
        /// true only when the node ended up with at least one child.
        /// </summary>
        private async Task<bool> BuildOpcUaNodeTree(
            NodeId nodeId,
            IOpcUaNode node,
            Dictionary<NodeId, IOpcUaNode> nodeElements,
            bool doChildNodes = true,
            HashSet<NodeId> loopDetection = null)
        {
            var references = new ReferenceDescriptionCollection();
            var nodeIdsToBrowse = new NodeIdCollection()
                                      {
                                          nodeId
                                      };

            var refResults =
                await OpcUaWrapper.BrowseOpcStruct((Session as OpcUaSession) ?? new OpcUaSession(session), nodeIdsToBrowse);
            var status = refResults[0].StatusCode;

            references.AddRange(refResults[0].References);

            if (StatusCode.IsBad(status))
            {
                node.ErrorCode = status.Code;
            }

            await BuildOpcUaNodeTree(node, nodeElements, references, loopDetection ?? new HashSet<NodeId>());

            return !doChildNodes || (node.Children.Count != 0);
        }

        private async Task BuildOpcUaNodeTree(
            IOpcUaNode node,
            Dictionary<NodeId, IOpcUaNode> nodeElements,
            ReferenceDescriptionCollection references,
            HashSet<NodeId> loopDetection)
        {
            // Looked up once per call and used to test each variable's type definition.
            var referenceType = session.TypeTree.FindReferenceType(Opc.Ua.ReferenceTypes.Organizes);

            foreach (var refDescr in references)
            {
                // The set is shared by every reference handled with it, so a NodeId already added
                // is processed once and later references to it are skipped, which breaks circular
                // references.
                if (loopDetection.Contains(refDescr.NodeId))
                {
                    // circular reference, next
                    continue;
                }
                else
                {
                    // remember for next level
                    loopDetection.Add(refDescr.NodeId);
                }

                var sessionReference = session.References;

                switch (refDescr.NodeClass)
                {
                    case NodeClass.Object:

                        // Object references get a child whose descriptor hangs under the current
                        // node's descriptor; the display name joins the parent path (already
                        // ending in the separator) with another separator and the child's display
                        // text.
                        var childNode = new OpcUaNode
                        {
                            NodeInfo = new OpcUaNodeInfo()
                        };
                        var parentPath = this.GetParentPath(node.Descriptor, StringConstants.ObjectNameSeparator);
                        childNode.Descriptor =
                            new OpcUaNodeDescriptor
                            {
                                ParentDescriptor = node.Descriptor,
                                DisplayName = (String.IsNullOrEmpty(parentPath) ? refDescr.DisplayName.Text : parentPath + StringConstants.ObjectNameSeparator + refDescr.DisplayName.Text),
                                NodeInfo = childNode.NodeInfo
                            };

                        childNode.NodeInfo.BrowseName = refDescr.BrowseName.Name;
                        childNode.NodeInfo.BrowseNameNamespaceIndex = refDescr.BrowseName.NamespaceIndex;
                        childNode.NodeInfo.DisplayName = childNode.Descriptor.DisplayName;
                        childNode.NodeInfo.Identifier = refDescr.NodeId.Identifier;
                        childNode.NodeInfo.IdType = refDescr.NodeId.IdType.ToString();
                        childNode.NodeInfo.NamespaceUri = refDescr.NodeId.NamespaceUri;
                        childNode.NodeInfo.NamespaceIndex = refDescr.NodeId.NamespaceIndex;
                        childNode.NodeInfo.ServerIndex = refDescr.NodeId.ServerIndex;

                        // The indexer replaces an existing entry with the same NodeId instead of
                        // throwing.
                        nodeElements[(NodeId)refDescr.NodeId] = childNode;
                        // In folder scope the controller name is passed for both name arguments;
                        // otherwise the controller name and the controller ID are passed.
                        node.Children.Add(this.keepStructure ?
                            this.RecursiveCracking(childNode, nodeElements, this.controllerName, this.controllerName) :
                            this.RecursiveCracking(childNode, nodeElements, this.controllerName, this.controllerID));
                        break;
                    case NodeClass.Variable:

                        var refTypeIrDrType =
                            session.NodeCache.Find(refDescr.TypeDefinition) as TypeNode;

                        if (refTypeIrDrType == null)
                        {
                            var nodeTypeExtractResultElement =
                                await OpcUaWrapper.BrowseOpcStruct((Session as OpcUaSession) ?? new OpcUaSession(session), new NodeIdCollection() { refDescr.TypeDefinition });

                            refTypeIrDrType ??= new VariableTypeNode
                            {
                                DataType = nodeTypeExtractResultElement?.FirstOrDefault()?.Node?.DataType
                            };
                        }

                        var dataType = session.TypeTree.GetExpandedDataType(refDescr.TypeDefinition);

                        // try to add member and its sub members
                        if (!session.TypeTree.IsTypeOf(refTypeIrDrType.NodeId, referenceType)
                            || !sessionReference.IsTypeOf(refDescr.ReferenceTypeId, Opc.Ua.ReferenceTypes.References))
                        {
                            break;
                        }

                        Log.Debug(node.NodeInfo.DisplayName);

                        // The browse of the variable's own references is used only for the debug
                        // log that follows.
                        var childRefs = await OpcUaWrapper.BrowseOpcStruct(
                           (Session as OpcUaSession) ?? new OpcUaSession(session),
                           new NodeIdCollection() { refDescr.NodeId });

                        childRefs[0].References.ForEach(reference =>
                            Log.Debug($"GetJsonAttributes returned '{node.NodeInfo.DisplayName}'->'{reference.DisplayName}'"));

                        // Unlike the read in BuildOpcUaNode, no extra argument is passed here; a
                        // bad status logs an error and drops the variable.
                        var readResult =
                            await OpcUaWrapper.ReadAttributes(
                                (Session as OpcUaSession) ?? new OpcUaSession(session),
                                refDescr.NodeId);
                        var attributes = readResult.ToOpcUADataValue();

                        if (StatusCode.IsBad(attributes.StatusCode))
                        {
                            Log.Error(
                                $"AttributeCount < 0, NodeId='{refDescr.NodeId}', DisplayName='{refDescr.DisplayName.Text}', StatusCode='{attributes.StatusCode}'");
                            break;
                        }

                        var accessLevelValue = attributes.GetDataValueIndex(Opc.Ua.Attributes.UserAccessLevel);
                        var currentAccessLevel = (AccessLevels)accessLevelValue.Value;
                        var accessLevelStr = currentAccessLevel.ToString();
                        var userWriteValue = accessLevelStr?.Contains(AccessLevels.CurrentWrite.ToString());
                        var hasHistoryRead = accessLevelStr?.Contains(AccessLevels.HistoryRead.ToString());
                        var openType = BuiltInType.String;
                        var valueRankValue = attributes.GetDataValueIndex(Opc.Ua.Attributes.ValueRank);
                        // A missing ValueRank value is treated as Scalar.
                        var valueRank = valueRankValue.Value != null ? (int)valueRankValue.Value : ValueRanks.Scalar;

                        // Same subtype walk as in BuildOpcUaNode: openType ends as the built-in
                        // type of the last data type node reached through the first forward
                        // HasSubtype reference at each step.
                        if (dataType.BuiltInType == BuiltInType.ExtensionObject)
                        {
                            if (dataType.EnumValues != null)
                            {
                                openType = dataType.EnumValues[0].Value.BuiltInType;
                            }

                            var uaExpandedNode =
                                session.NodeCache.Find(dataType.NodeId) as UaDataTypeNode;

                            while (uaExpandedNode != null)
                            {
                                openType = uaExpandedNode.BuiltInType;
                                var isFound = false;

                                foreach (var inverseReference in
                                    uaExpandedNode.References)
                                {
                                    if (inverseReference.ReferenceTypeId !=
                                        ReferenceTypeIds.HasSubtype ||
                                        inverseReference.IsInverse)
                                    {
                                        continue;
                                    }

                                    isFound = true;
                                    var referenceNode =
                                        session.NodeCache.Find(inverseReference.TargetId) as UaDataTypeNode;

                                    if (referenceNode == null || StatusCode.IsBad(referenceNode.StatusCode))
                                    {
                                        Log.Debug(
                                            $"Session_DeepBrowse referenceNode == null or !StatusCode.IsBad(node.StatusCode), NodeId={refDescr.NodeId}");
                                        Log.Debug(
                                            $"                                  referenceNode == null? {(referenceNode == null ? 1 : 0)}");

                                        Log.Debug(
                                            $"    referenceNode == null? {((referenceNode == null) ? 1 : 0)}, StatusCode {((referenceNode == null || StatusCode.IsBad(referenceNode.StatusCode)) ? 1 : 0)} ({referenceNode?.StatusCode.ToString()}), Identifier {((referenceNode == null) ? string.Empty : referenceNode.NodeId.Identifier.ToString())}, IdType {((referenceNode == null) ? string.Empty : referenceNode.NodeId.IdType.ToString())}");

                                        break;
                                    }

                                    openType = referenceNode.BuiltInType;
                                    uaExpandedNode = referenceNode;
                                    break;
                                }

                                if (isFound == false)
                                {
                                    break;
                                }
                            }
                        }

                        // Variant unless the value rank is OneDimension (1), then Enumeration.
                        // HasRef and IsFile below are set on the parent node passed in, not on the
                        // child created afterwards.
                        var type = BuiltInType.Variant;

                        if (valueRank != ValueRanks.OneDimension)
                        {
                            node.HasRef = refDescr.NodeClass == NodeClass.VariableType;
                        }
                        else
                        {
                            type = BuiltInType.Enumeration;
                        }

                        if (refDescr.TypeDefinition == Opc.Ua.ObjectTypeIds.FileType)
                        {
                            node.IsFile = true;
                        }

                        Log.Debug(refDescr.NodeId + " " + refDescr.DisplayName.Text + "> > " + valueRank);

                        // The child's NodeInfo gets the attributes read above, while its
                        // descriptor is built the same way as for objects.
                        var child = new OpcUaNode
                        {
                            NodeInfo = new OpcUaNodeInfo()
                        };
                        parentPath = this.GetParentPath(node.Descriptor, StringConstants.ObjectNameSeparator);
                        child.Descriptor =
                            new OpcUaNodeDescriptor
                            {
                                ParentDescriptor = node.Descriptor,
                                DisplayName = (String.IsNullOrEmpty(parentPath) ? refDescr.DisplayName.Text : parentPath + StringConstants.ObjectNameSeparator + refDescr.DisplayName.Text),
                                NodeInfo = child.NodeInfo
                            };

                        child.NodeInfo.ArrayDimensions =
                            attributes.GetDataValueIndex(Opc.Ua.Attributes.ArrayDimensions).Value;
                        child.NodeInfo.BrowseName = refDescr.BrowseName.Name;
                        child.NodeInfo.BrowseNameNamespaceIndex =
                            refDescr.BrowseName.NamespaceIndex;
                        child.NodeInfo.DisplayName = child.Descriptor.DisplayName;
                        child.NodeInfo.HasHistoryRead = hasHistoryRead;
                        child.NodeInfo.Identifier = refDescr.NodeId.Identifier;
                        child.NodeInfo.IdType = refDescr.NodeId.IdType.ToString();
                        child.NodeInfo.NamespaceUri = refDescr.NodeId.NamespaceUri;
                        child.NodeInfo.NamespaceIndex = refDescr.NodeId.NamespaceIndex;
                        child.NodeInfo.ServerIndex = refDescr.NodeId.ServerIndex;
                        child.NodeInfo.UserAccessLevel = (AccessLevel)currentAccessLevel;
                        child.NodeInfo.UserWriteValue = userWriteValue;
                        child.NodeInfo.OpenType = openType.ToString();
                        child.NodeInfo.Type = GetTypeFromDataTypeTree(new TypeInfo(type));
                        child.NodeInfo.UaDataTypeId = dataType.NodeId.Identifier.ToString();
                        child.NodeInfo.UaDataType = dataType.BuiltInType.ToString();
                        child.NodeInfo.ValueRank = valueRank;
                        child.NodeInfo.UaArrayDimensions = attributes
                            .GetDataValueIndex(Opc.Ua.Attributes.ArrayDimensions)
                            .Value?.ToString();
                        child.NodeInfo.UaAccessLevel = currentAccessLevel;

                        var refChildNode = child;
                        // Add throws ArgumentException when the NodeId is already a key, unlike
                        // the indexer used for the other classes, so a variable whose NodeId was
                        // stored earlier by another call fails here.
                        nodeElements.Add(
                            (NodeId)refDescr.NodeId,
                            refChildNode);
                        node.Children.Add(this.keepStructure ?
                            this.RecursiveCracking(refChildNode, nodeElements, this.controllerName, this.controllerName) :
                            this.RecursiveCracking(refChildNode, nodeElements, this.controllerName, this.controllerID));
                        break;
                    // Covers every class allowed by the browse mask other than Object and
                    // Variable; these children get identity fields and a descriptor but no
                    // attribute read.
                    default:
                        {
                            // This is an 'unknown', not primitive node type
                            var childNode2 = new OpcUaNode
                            {
                                NodeInfo = new OpcUaNodeInfo()
                            };
                            parentPath = this.GetParentPath(node.Descriptor, StringConstants.ObjectNameSeparator);
                            childNode2.Descriptor =
                                new OpcUaNodeDescriptor
                                {
                                    ParentDescriptor = node.Descriptor,
                                    DisplayName = (String.IsNullOrEmpty(parentPath) ? refDescr.DisplayName.Text : parentPath + StringConstants.ObjectNameSeparator + refDescr.DisplayName.Text),
                                    NodeInfo = childNode2.NodeInfo
                                };

                            childNode2.NodeInfo.BrowseName = refDescr.BrowseName.Name;
                            childNode2.NodeInfo.BrowseNameNamespaceIndex =
                                refDescr.BrowseName.NamespaceIndex;
                            childNode2.NodeInfo.DisplayName = childNode2.Descriptor.DisplayName;
                            childNode2.NodeInfo.Identifier = refDescr.NodeId.Identifier;
                            childNode2.NodeInfo.IdType = refDescr.NodeId.IdType.ToString();
                            childNode2.NodeInfo.NamespaceUri = refDescr.NodeId.NamespaceUri;
                            childNode2.NodeInfo.NamespaceIndex = refDescr.NodeId.NamespaceIndex;
                            childNode2.NodeInfo.ServerIndex = refDescr.NodeId.ServerIndex;

                            // The indexer replaces an existing entry with the same NodeId.
                            nodeElements[(NodeId)refDescr.NodeId] = childNode2;
                            node.Children.Add(this.keepStructure ?
                                this.RecursiveCracking(childNode2, nodeElements, this.controllerName, this.controllerName) :
                                this.RecursiveCracking(childNode2, nodeElements, this.controllerName, this.controllerID));
                            break;
                        }
                }
            }

            // Runs after all references, so any non-null history node is appended as the last
            // child.
            var history = this.RetrieveHistory(node);

            if (history != null)
            {
                node.Children.Add(history);
            }
        }

        /*
         *  This method is used to retrieve the reference tree of a specific node
         *  (without extracting its data, since the raw information is used to
         *  populate the Information Designer Tag Browser)
        */
        private async Task<NodeExtractionResult<LazyBrowseOpcUaNode>> RetrieveOpcStructureAsync(
            NodeId nodeId,
            bool includeAttributes = false)
        {
            // get all the references
            // (create a tree structure holding the information)
            var references = new ReferenceDescriptionCollection();
            // Only the given NodeId is browsed, so the first result is the one for this node.
            var nodeIdsToBrowse = new NodeIdCollection()
                                      {
                                          nodeId
                                      };

            // Getting references for all types of OPC UA nodes
            var refResults =
                await OpcUaWrapper.BrowseOpcStruct((Session as OpcUaSession) ?? new OpcUaSession(session), nodeIdsToBrowse);

            // refResults is List<NodeExtractJsonObject> in a specific format
            var statusCode = refResults.FirstOrDefault().StatusCode;

            // Starts with no extraction source and an empty string array; the status handling and
            // BuildBranch fill it in.
            var result = new NodeExtractionResult<LazyBrowseOpcUaNode>(null, Array.Empty<string>());

            // Adding node id, status and error code (if extraction
            // was not successful or partly not successful)
            if (StatusCode.IsBad(statusCode))
            {
                // A bad status is recorded as an error code, and BadNotFound also sets IsNotFound
                // so callers can tell a missing node from other failures; the branch is still
                // built from any references returned.
                result.ErrorCode = statusCode.Code;

                if (statusCode.Code == StatusCodes.BadNotFound)
                {
                    result.IsNotFound = true;
                }
            }

            // Placeholder root whose child factory returns an empty list and whose info is empty;
            // BuildBranch works on this result afterwards.
            result.ExtractionSource = new LazyBrowseOpcUaNode(() => new List<LazyBrowseOpcUaNode>(), new OpcUaNodeInfo());

            references.AddRange(refResults.FirstOrDefault().References);

            // includeAttributes is passed through unchanged and decides in BuildBranch whether
            // attributes are added.
            await BuildBranch(references, result, includeAttributes);

            // sort children of each node recursively
            result.SortChildrenRecursively();

            return result;
        }
    }
}
