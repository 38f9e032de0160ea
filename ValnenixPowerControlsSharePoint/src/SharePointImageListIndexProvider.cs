/*
 * Maps a PowerControls object to an integer image-list index. The object's type decides the index,
 * and list objects are further split by their SharePoint list server template. One shared
 * instance, created in the static constructor, serves all callers through Instance, and the
 * private constructor prevents other code from making more. The class holds no state, so the same
 * object type and template always give the same index.
 */
using JetBrains.Annotations;
using System.Diagnostics.CodeAnalysis;
using Valnenix.PowerControls.Controls;
using Enumerations = Valnenix.PowerControls.Types.Enumerations;
using SharePointTypes = Valnenix.PowerControls.Types.SharePoint;
using Valnenix.PowerControls.Types;
using Valnenix.Diagnostics;

namespace Valnenix.PowerControls.SharePoint
{
    internal class SharePointImageListIndexProvider : IImageListIndexProvider
    {
        #region Fields

        /// <summary>
        /// The static constructor sets this once before any member is used, so Instance does not
        /// return null, matching its NotNull mark.
        /// </summary>
        private static SharePointImageListIndexProvider _instance;

        #endregion

        #region Properties

        [NotNull]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
        public static SharePointImageListIndexProvider Instance => _instance;

        #endregion

        #region Construction

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
        static SharePointImageListIndexProvider()
        {
            // The static constructor runs once, before Instance is first read.
            _instance = new SharePointImageListIndexProvider();
        }

        private SharePointImageListIndexProvider()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The lookup is wrapped in Logger.MethodStart and MethodEnd calls under one method name.
        /// pcObject must not be null, because its ObjectType is read straight away.
        /// </summary>
        public int GetListImageIndex(IPowerControlsObject pcObject)
        {
            const string methodName = "SharePointImageListIndexProvider::GetListImageIndex";
            Logger.MethodStart(methodName);
            int k;
            switch (pcObject.ObjectType)
            {
                case Enumerations.PowerControlsObjectType.Site:
                    k = 1;
                    break;
                case Enumerations.PowerControlsObjectType.Web:
                    k = 2;
                    break;
                case Enumerations.PowerControlsObjectType.List:
                    // A list gets its index from its template, so a document library yields 3
                    // rather than one shared list index.
                    k = GetChildListImageIndex(pcObject);
                    break;
                case Enumerations.PowerControlsObjectType.Unknown:
                    // 23 sits outside the template results below, which use 3 to 22, 24 and 25.
                    k = 23;
                    break;
                default:
                    // Any other object type falls back to 0, the same value a list without a
                    // template interface gets.
                    k = 0;
                    break;
            }
            Logger.MethodEnd(methodName);
            return k;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Objects that do not implement IListServerTemplate get 0. Several templates share an
        /// index; for example, PictureLibrary and Report both give 4.
        /// </summary>
        private int GetChildListImageIndex(IPowerControlsObject pcObject)
        {
            var iListServerTemplate = pcObject as SharePointTypes.IListServerTemplate;
            if (iListServerTemplate == null)
            {
                return 0;
            }

            switch (iListServerTemplate.ListServerTemplate)
            {
                // Templates listed on consecutive case labels share the index returned after them.
                case SharePointTypes.Enumerations.SharePointListServerTemplate.DocumentLibrary:
                case SharePointTypes.Enumerations.SharePointListServerTemplate.XmlForm:
                case SharePointTypes.Enumerations.SharePointListServerTemplate.WebPageLibrary:
                    return 3;

                case SharePointTypes.Enumerations.SharePointListServerTemplate.PictureLibrary:
                case SharePointTypes.Enumerations.SharePointListServerTemplate.Report:
                    return 4;

                case SharePointTypes.Enumerations.SharePointListServerTemplate.DataConnectionLibrary:
                    return 5;

                case SharePointTypes.Enumerations.SharePointListServerTemplate.SlideLibrary:
                    return 6;

                case SharePointTypes.Enumerations.SharePointListServerTemplate.TranslationManagementLibrary:
                case SharePointTypes.Enumerations.SharePointListServerTemplate.TranslatorList:
                    return 7;

                case SharePointTypes.Enumerations.SharePointListServerTemplate.Announcements:
                    return 8;

                case SharePointTypes.Enumerations.SharePointListServerTemplate.ContactsList:
                case SharePointTypes.Enumerations.SharePointListServerTemplate.MeetingUser:
                    return 9;

                case SharePointTypes.Enumerations.SharePointListServerTemplate.DiscussionBoard:
                    return 10;

                case SharePointTypes.Enumerations.SharePointListServerTemplate.Agenda:
                    return 11;

                case SharePointTypes.Enumerations.SharePointListServerTemplate.Links:
                    return 12;

                case SharePointTypes.Enumerations.SharePointListServerTemplate.Calendar:
                    return 13;

                case SharePointTypes.Enumerations.SharePointListServerTemplate.Tasks:
                    return 14;

                case SharePointTypes.Enumerations.SharePointListServerTemplate.ProjectTasks:
                case SharePointTypes.Enumerations.SharePointListServerTemplate.IssuesList:
                    return 15;

                case SharePointTypes.Enumerations.SharePointListServerTemplate.Survey:
                    return 16;

                case SharePointTypes.Enumerations.SharePointListServerTemplate.Decision:
                    return 17;

                case SharePointTypes.Enumerations.SharePointListServerTemplate.TextBox:
                    return 18;

                case SharePointTypes.Enumerations.SharePointListServerTemplate.ThingsToBring:
                    return 19;

                case SharePointTypes.Enumerations.SharePointListServerTemplate.CustomGrid:
                    return 20;

                case SharePointTypes.Enumerations.SharePointListServerTemplate.StatusList:
                    return 21;

                case SharePointTypes.Enumerations.SharePointListServerTemplate.Circulation:
                    return 24;

                case SharePointTypes.Enumerations.SharePointListServerTemplate.ImeDictionary:
                    return 25;

                // Any template value without its own case gets 22.
                default:
                    return 22;
            }
        }
        #endregion
    }
}
