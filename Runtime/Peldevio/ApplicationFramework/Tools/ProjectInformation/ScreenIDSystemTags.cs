/*
 * Holds the two screen ID tag descriptors as static fields, so every ProjectInformationToolCF
 * instance shares them. CurrentScreenID is a read-only INT32 starting at -1 that the tool writes
 * on each screen change. NewScreenID is a duplex INT32 with write and invoke rights, also starting
 * at -1, whose ValueChange event the tool handles to open a screen.
 */
using Core.Api.DataSource;
using Core.Component.Api.Instantiation;
using log4net;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.SystemTag;
using Peldevio.ApplicationFramework.Interfaces;



namespace Peldevio.ApplicationFramework.Tools.ProjectInformation
{
    public class ScreenIDSystemTags
    {
        public static readonly SystemTagInfo CurrentScreenIDTagInfo = new SystemTagInfo(
        TextsCF.SystemTagCurrentScreenIdName,
            "CurrentScreenID",
            TextsCF.SystemTagCurrentScreenIdDescription,
            TextsCF.SystemTagProjectCategory,
            BEDATATYPE.INT32,
            1,
            AccessRights.ReadOnly,
            -1
            );


        public static readonly SystemTagInfoDuplex NewScreenIDTagInfo = new SystemTagInfoDuplex(
            TextsCF.SystemTagNewScreenIdName,
            "NewScreenID",
            TextsCF.SystemTagNewScreenIdDescription,
            TextsCF.SystemTagProjectCategory,
            BEDATATYPE.INT32,
            1,
             Core.Api.DataSource.AccessRights.Invoke | Core.Api.DataSource.AccessRights.Write,
             -1,
             true
             );


    }
}
