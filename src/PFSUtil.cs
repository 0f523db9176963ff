/*
 * Turns a PFS setup that lists transects into XYZ text files: each transect's dfs1 or dfs2 item is
 * read, its grid points get map coordinates (and a depth for dfs2), and one file per transect plus
 * a combined file are written. The constructor opens a log next to the setup file. RunAll then
 * uses a second instance, whose ReadPFS fills a UASDataClass. CreateXYZvalues walks that data,
 * choosing one of four geometry routines by transect type and file extension, and passes the
 * points to CreateXYZFile. WritePFS can write the same data back in the layout ReadPFS parses, and
 * every step reports plain and prefixed progress lines through the shared logger.
 */
using System;
using System.Collections.Generic;
using DHI.PFS;
using System.IO;

namespace UASXYZConverter
{
    public class PFSUtil
    {
        /// <summary>
        /// Shared by every method for plain log lines and progress lines. It is set only in the
        /// constructor, so each instance writes to the log derived from the setup path it was built
        /// with.
        /// </summary>
        private Logger _logger;


        /// <summary>
        /// Holds the setup parsed by RunAll; the empty instance made in the constructor is replaced
        /// there.
        /// </summary>
        private UASDataClass _pfsClass;

        /// <summary>
        /// The log path is the setup path with its extension replaced, for example C:\runs\case.pfs
        /// gives C:\runs\case.log. After a header with the current date, machine name and processor
        /// count, two progress lines report that loading has begun.
        /// </summary>
        public PFSUtil(string inputPFSFilename)
        {
            _logger = new Logger();
            _logger.Init(Path.Combine(Path.GetDirectoryName(inputPFSFilename), Path.GetFileNameWithoutExtension(inputPFSFilename) + ".log"));
            _pfsClass = new UASDataClass();
            _logger.Log("                                                            " + DateTime.Now.ToString("yyyyMMdd"));
            _logger.Log("");
            _logger.Log("");
            _logger.Log("");
            _logger.Log("======================= Computing Environment ========================");
            _logger.Log("  Computer name       : " + Environment.MachineName);
            _logger.Log("  Number of processors: " + Environment.ProcessorCount);
            _logger.Log("======================================================================");
            _logger.Log("");
            _logger.Log("");
            _logger.Log("======================================================================");
            _logger.Log("Target: UASXYZConversion");
            _logger.Log("");
            _logger.Log("");
            _logger.LogProgress("MESSAG Loading setup");
            _logger.LogProgress("SIGNAL UASXYZConversion");
        }


        /// <summary>
        /// Reading and conversion run on a new PFSUtil built from the same setup path, so its
        /// constructor writes the log header again through its own logger; this instance only keeps
        /// the parsed data. Exceptions from ReadPFS or CreateXYZvalues pass to the caller. Program
        /// passes false for createPFS.
        /// </summary>
        public void RunAll(string inputPFSFilename, bool createPFS)
        {
            var pfs = new PFSUtil(inputPFSFilename);
            _pfsClass = pfs.ReadPFS(inputPFSFilename);
            pfs.CreateXYZvalues(_pfsClass);
            if(createPFS)
            {
                // The PFS copy goes beside the first transect's dfs file with a .pfs extension,
                // e.g. D:\data\t1.dfs1 gives D:\data\t1.pfs. With an empty transect list the index
                // throws.
                string newFilePath = Path.Combine(Path.GetDirectoryName(_pfsClass.transectList[0].file_name_dfs), Path.GetFileNameWithoutExtension(_pfsClass.transectList[0].file_name_dfs) + ".pfs");
                pfs.WritePFS(_pfsClass, newFilePath);
            }
        }

        /// <summary>
        /// Builds the layout ReadPFS parses: target UAS_XYZ_Converter holding number_of_transects,
        /// a TRANSECTS section with one TRANSECT_n subsection per list entry, then
        /// file_name_combined. number_of_transects is written from the field, not the list count,
        /// so the two can disagree. start_point, end_point and bottom_level are written for every
        /// transect whatever its type, using whatever values the transect holds.
        /// </summary>
        public void WritePFS(UASDataClass dataClass, string newFilePath)
        {
            var builder = new PFSBuilder();
            builder.AddTarget("UAS_XYZ_Converter");
            builder.AddKeyword("number_of_transects");
            builder.AddInt(dataClass.number_of_transects);

            // Closed after the loop; each TRANSECT_n opened inside the loop is closed before the
            // next one, so the nesting stays balanced up to the final EndSection that closes the
            // target.
            builder.AddSection("TRANSECTS");
            for (int i = 0; i < dataClass.transectList.Count; i++)
            {
                builder.AddSection("TRANSECT_" + (i + 1).ToString());

                builder.AddKeyword("file_name_dfs");
                builder.AddString(dataClass.transectList[i].file_name_dfs);

                builder.AddKeywordValues("item_number", dataClass.transectList[i].item_number);
                builder.AddKeywordValues("type", dataClass.transectList[i].type);
                builder.AddKeywordValues("start_point", dataClass.transectList[i].start_point_x, dataClass.transectList[i].start_point_y);
                builder.AddKeywordValues("end_point", dataClass.transectList[i].end_point_x, dataClass.transectList[i].end_point_y);
                builder.AddKeywordValues("bottom_level", dataClass.transectList[i].bottom_level);
                builder.AddKeyword("file_name_xyz");
                builder.AddString(dataClass.transectList[i].file_name_xyz);

                builder.EndSection();
            }
            builder.EndSection();

            builder.AddKeyword("file_name_combined");
            builder.AddString(dataClass.file_name_combined);
            builder.EndSection();
            builder.Write(newFilePath);
        }
        /// <summary>
        /// Parses the setup into a new UASDataClass and echoes each value to the log. Each transect
        /// keyword is read in its own try, so a failure becomes a message naming the transect
        /// position and keyword. The outer catch logs it, emits the error progress lines ending
        /// with PROGRE 1000 and SIGNAL APVFinish, and rethrows with a FATAL ERROR prefix. A bad
        /// item_number in the second transect thus reaches the caller as "FATAL ERROR: reading
        /// Section: TRANSECT 2, item_number".
        /// </summary>
        public UASDataClass ReadPFS(string pfsFilePath)
        {
            _logger.LogProgress("MESSAG Initializing setup");
            UASDataClass uasDataClass = new UASDataClass();
            try
            {
                var pfsFile = new PFSFile(pfsFilePath, false);
                _logger.Log("Section: INPUT PARAMETERS --------------------------------------------");
                _logger.Log("      pfs_file_name : " + pfsFilePath);

                _logger.LogProgress("MESSAG Preparing setup");

                // Indices passed to the PFS library are counted from 1: the first target, the
                // first parameter, and section i + 1 for loop position i.
                var targetSection = pfsFile.GetTarget("UAS_XYZ_Converter", 1);

                var numberOfTransects = targetSection.GetKeyword("number_of_transects");
                // Stored apart from the number of subsections actually read; CreateXYZvalues
                // processes the smaller of the two.
                uasDataClass.number_of_transects = numberOfTransects.GetParameter(1).ToInt();
                _logger.Log("      number_of_transects : " + uasDataClass.number_of_transects);
                _logger.Log("");
                _logger.Log("  Section: TRANSECTS -------------------------------------------------");
                _logger.Log("");

                var transectSection = targetSection.GetSection("TRANSECTS", 1);

                uasDataClass.transectList = new List<UASTransectClass>();
                // Subsections are visited by position, so their names are not checked;
                // transectNumber is the 1-based position, not a number taken from a section name.
                for (int i = 0; i < transectSection.GetSectionsCount(); i++)
                {
                    _logger.Log("    Section: TRANSECT " + (i + 1) + " -----------------------------------------------");
                    _logger.Log("");
                    UASTransectClass transect = new UASTransectClass();
                    var transectIndividualSection = transectSection.GetSection(i + 1);
                    transect.transectNumber = i + 1;
                    try
                    {
                        // Any '|' characters at either end are removed so the value can be opened
                        // as a path and its extension tested below.
                        transect.file_name_dfs = transectIndividualSection.GetKeyword("file_name_dfs").GetParameter(1).ToFileNamePath().Trim('|');
                        _logger.Log("           file_name_dfs: " + transect.file_name_dfs);
                    }
                    catch
                    {
                        throw new Exception("reading Section: TRANSECT " + (i + 1) + ", file_name_dfs");
                    }

                    try
                    {
                        transect.item_number = transectIndividualSection.GetKeyword("item_number").GetParameter(1).ToInt();
                        _logger.Log("           item_number: " + transect.item_number);
                    }
                    catch
                    {
                        throw new Exception("reading Section: TRANSECT " + (i + 1) + ", item_number");
                    }

                    try
                    {
                        transect.type = transectIndividualSection.GetKeyword("type").GetParameter(1).ToInt();
                        _logger.Log("           type: " + transect.type);
                    }
                    catch
                    {
                        throw new Exception("reading Section: TRANSECT " + (i + 1) + ", type");
                    }

                    try
                    {
                        // Start and end points are read only for type 0 transects, so other types
                        // may omit them. The catch rethrows only under the same condition, turning
                        // a missing or malformed point into a named error.
                        if (transect.type == 0)
                        {
                            transect.start_point_x = transectIndividualSection.GetKeyword("start_point").GetParameter(1).ToDouble();
                            transect.start_point_y = transectIndividualSection.GetKeyword("start_point").GetParameter(2).ToDouble();

                            _logger.Log("           start_point: " + transect.start_point_x + "," + transect.start_point_y);
                        }
                    }
                    catch
                    {
                        if (transect.type == 0)
                        {
                            throw new Exception("reading Section: TRANSECT " + (i + 1) + ", start_point");
                        }
                    }

                    try
                    {
                        // Same rule as start_point: needed for type 0 only.
                        if (transect.type == 0)
                        {
                            transect.end_point_x = transectIndividualSection.GetKeyword("end_point").GetParameter(1).ToDouble();
                            transect.end_point_y = transectIndividualSection.GetKeyword("end_point").GetParameter(2).ToDouble();

                            _logger.Log("           end_point: " + transect.end_point_x + "," + transect.end_point_y);
                        }
                    }
                    catch
                    {
                        if (transect.type == 0)
                        {
                            throw new Exception("reading Section: TRANSECT " + (i + 1) + ", end_point");
                        }
                    }

                    try
                    {
                        // bottom_level is needed only for type 0 transects whose dfs name ends in
                        // dfs2, the one case that uses it, as the base level for layer depths in
                        // _Type0CalculationDfs2.
                        if (transect.file_name_dfs.EndsWith("dfs2") && transect.type == 0)
                        {
                            transect.bottom_level = transectIndividualSection.GetKeyword("bottom_level").GetParameter(1).ToInt();
                            _logger.Log("           bottom_level: " + transect.bottom_level);
                        }
                    }
                    catch
                    {
                        if (transect.file_name_dfs.EndsWith("dfs2") && transect.type == 0)
                        {
                            throw new Exception("reading Section: TRANSECT " + (i + 1) + ", bottom_level");
                        }
                    }
                    // file_name_xyz is optional: any failure reading it is ignored, and the null
                    // check below supplies a default.
                    try
                    {
                        transect.file_name_xyz = transectIndividualSection.GetKeyword("file_name_xyz").GetParameter(1).ToFileNamePath();
                        _logger.Log("           file_name_xyz: " + transect.file_name_xyz);
                    }
                    catch
                    {

                    }
                    // The default sits beside the dfs file with an .xyz extension, e.g.
                    // D:\data\t1.dfs2 gives D:\data\t1.xyz.
                    if (transect.file_name_xyz == null)
                    {
                        transect.file_name_xyz = Path.Combine(Path.GetDirectoryName(transect.file_name_dfs), Path.GetFileNameWithoutExtension(transect.file_name_dfs) + ".xyz");
                        _logger.Log("           file_name_xyz: " + transect.file_name_xyz + " (default)");
                    }


                    uasDataClass.transectList.Add(transect);
                    _logger.Log("");
                }
                // Unlike file_name_xyz, this keyword is read inside the outer try only, so a
                // failure aborts the whole parse. Only a null path falls back to the default,
                // which StreamWriter resolves against the current working directory.
                var combinedFileSection = targetSection.GetKeyword("file_name_combined");
                uasDataClass.file_name_combined = combinedFileSection.GetParameter(1).ToFileNamePath();
                if (uasDataClass.file_name_combined == null)
                {
                    uasDataClass.file_name_combined = ".\\combined.xyz";
                    _logger.Log("      file_name_combined: |.\\combined.xyz| (default)");
                }
                else
                {
                    _logger.Log("      file_name_combined: " + uasDataClass.file_name_combined);
                }
                _logger.Log("");
                _logger.Log("");
            }
            catch (Exception ex)
            {
                _logger.Log("FATAL ERROR: " + ex.Message);
                _logger.LogProgress("MESSAG Error in conversion");
                _logger.LogProgress("PROGRE 1000");
                _logger.LogProgress("SIGNAL APVFinish");
                throw new Exception("FATAL ERROR: " + ex.Message);
            }
            return uasDataClass;
        }

        /// <summary>
        /// Converts transects in list order, up to the smaller of number_of_transects and the list
        /// length. Each transect's file is written before the next is read, then the combined file
        /// is written from all points in the same order. A null argument is only logged and
        /// signalled as an error; nothing is thrown. Exceptions from reading dfs files, the
        /// geometry routines or file writing are not caught here, so the finish signals at the end
        /// are not sent.
        /// </summary>
        public void CreateXYZvalues(UASDataClass dataClass)
        {
            if (dataClass != null)
            {
                _logger.Log("======================== COMPUTATION STARTED =========================");
                _logger.Log("       Processing dfs files (" + dataClass.number_of_transects + " out of " + dataClass.transectList.Count + ")");
                _logger.LogProgress("MESSAG Conversion running");
                _logger.LogProgress("MESLBL Transect number");
                _logger.LogProgress("PROGRE 0");

                // Sized by the list count while the loop runs to number_of_transects, at most
                // the list count. Slots never filled stay null and are skipped when combining.
                List<XYZClass>[] xyzListBigArray = new List<XYZClass>[dataClass.transectList.Count];
                bool dfs2Detected = false;

                for (int j = 0; j < Math.Min(dataClass.number_of_transects, dataClass.transectList.Count); j++)
                {
                    var xyzList = new List<XYZClass>();

                    _logger.Log("       Processing Transect: " + (j + 1));
                    _logger.LogProgress("MESSAG " + (j + 1) + " / " + dataClass.number_of_transects);
                    // Progress is scaled to 0..1000 of number_of_transects and truncated, e.g.
                    // transect 2 of 3 gives 666.666 and logs PROGRE 666.
                    double progress = (double)(j + 1) / dataClass.number_of_transects * 1000;
                    _logger.LogProgress("PROGRE " + (int)progress);

                    // A fresh reader per transect, so grid origin, orientation and items come only
                    // from that transect's file.
                    var dfsUtil = new DfsUtilities();

                    // A file name handed in may keep its '|' delimiters, which must be removed
                    // before opening. ReadPFS already removes them.
                    string filename = dataClass.transectList[j].file_name_dfs.TrimStart('|').TrimEnd('|');
                    _logger.Log("       Reading dfs file: " + filename);
                    dfsUtil.ReadDfsFile(filename);
                    // Once set, the flag stays true for the rest of the run, so every later
                    // transect file and the combined file get a z column. With a dfs1 transect
                    // followed by a dfs2 one, the first file has three columns and the second and
                    // combined files have four.
                    if (filename.EndsWith("dfs2"))
                    {
                        dfs2Detected = true;
                    }
                    // Grid origin and orientation feed only the type 1 routines; type 0 routines
                    // place points from the setup's start and end points instead.
                    double startPointX = dfsUtil.Easting;
                    double startPointY = dfsUtil.Northing;
                    double orientation = dfsUtil.GridOrientation; // angle

                    // The same item_number indexes Items and is passed to ReadDynData, so both
                    // refer to one item. Its DX is the spacing between points along the transect.
                    var selectedItem = dfsUtil.Items[dataClass.transectList[j].item_number];
                    float dx = selectedItem.DX;


                    _logger.Log("       Processing item number: " + dataClass.transectList[j].item_number);
                    float[] data;
                    double time;

                    // Index 0 is requested, so one array of values per transect is converted.
                    dfsUtil.ReadDynData(0, dataClass.transectList[j].item_number, out data, out time);
                    _logger.Log("       Reading dynamic data: " + data.Length + " points in total");

                    // calculate z and value for each point.
                    if (dataClass.transectList[j].type == 1 && filename.EndsWith("dfs1"))
                    {
                        _logger.Log("       Interpolating data: type " + dataClass.transectList[j].type);
                        _Type1CalculationDfs1(xyzList, startPointX, startPointY, orientation, selectedItem, dx, data);
                    }
                    else if (dataClass.transectList[j].type == 0 && filename.EndsWith("dfs1"))
                    {
                        _logger.Log("       Interpolating data: type " + dataClass.transectList[j].type);
                        _Type0CalculationDfs1(dataClass, j, xyzList, selectedItem, data);
                    }
                    else if (dataClass.transectList[j].type == 1 && filename.EndsWith("dfs2"))
                    {
                        _logger.Log("       Interpolating data: type " + dataClass.transectList[j].type);
                        _Type1CalculationDfs2(xyzList, startPointX, startPointY, orientation, selectedItem, dx, data);
                    }
                    else if (dataClass.transectList[j].type == 0 && filename.EndsWith("dfs2"))
                    {
                        _logger.Log("       Interpolating data: type " + dataClass.transectList[j].type);
                        _Type0CalculationDfs2(dataClass, j, xyzList, selectedItem, data);
                    }

                    _logger.Log("       Creating xyz file: " + dataClass.transectList[j].file_name_xyz);
                    // appendFile false replaces any existing file at that path.
                    CreateXYZFile(xyzList, dataClass.transectList[j].file_name_xyz, dfs2Detected, false);
                    
                    _logger.Log("       Transect " + dataClass.transectList[j].transectNumber + " completed.");
                    _logger.Log("");
                    // Kept by position so the combined file lists transects in their setup order.
                    xyzListBigArray[j] = xyzList;
                }

                // combine file
                var combinedXYZList = new List<XYZClass>();
                for (int j = 0; j < xyzListBigArray.Length; j++)
                {
                    if (xyzListBigArray[j] != null)
                        combinedXYZList.AddRange(xyzListBigArray[j]);
                }


                _logger.Log("========================= COMPUTATION ENDED ==========================");
                _logger.Log("");
                _logger.Log("");
                _logger.Log("Creating combined xyz file: " + dataClass.file_name_combined);
                _logger.Log("");
                // The combined file is replaced on each run, not appended to.
                CreateXYZFile(combinedXYZList, dataClass.file_name_combined, dfs2Detected, false);
                // combine xyz value for each transect, append everything
                _logger.Log("Normal run completion");
                _logger.LogProgress("MESSAG Finalizing");
                _logger.LogProgress("MESSAG Simulation Completed");
                _logger.LogProgress("PROGRE 1000");
                _logger.LogProgress("SIGNAL APVFinish");
            }
            else
            {
                _logger.Log("Error: pfs data class is empty");
                _logger.LogProgress("MESSAG Error in conversion");
                _logger.LogProgress("PROGRE 1000");
                _logger.LogProgress("SIGNAL APVFinish");
            }
        }

        /// <summary>
        /// Writes one line per point with space-separated x, y, optional z and value. Numbers are
        /// formatted by string concatenation, so the current culture's default format applies. With
        /// x 10.5, y 3, z -1, value 0.25 and includeZ true the line is "10.5 3 -1 0.25". With
        /// appendFile true lines follow the file's existing content; otherwise the file is
        /// replaced.
        /// </summary>
        public void CreateXYZFile(List<XYZClass> xyzList, string outputFileName, bool includeZ, bool appendFile)
        {
            StreamWriter writer = new StreamWriter(outputFileName, appendFile);
            for (int i = 0; i < xyzList.Count; i++)
            {
                string content = String.Empty;
                if (includeZ)
                {
                    content = xyzList[i].x + " " + xyzList[i].y + " " + xyzList[i].z + " " + xyzList[i].value;
                }
                else
                {
                    content = xyzList[i].x + " " + xyzList[i].y + " " + xyzList[i].value;
                }
                writer.WriteLine(content);
            }
            writer.Close();
        }


        /// <summary>
        /// Places nPointsX points on a straight line from start_point toward end_point, DX apart,
        /// giving point k the value data[k]. end_point sets only the direction, so the line spans
        /// (nPointsX - 1) * DX wherever end_point lies. For start (0,0), end (10,10) and DX 1,
        /// theta is 45 degrees and point 2 lands at about (1.414, 1.414). If start equals end,
        /// Atan2(0, 0) is 0 and points run in the positive x direction. Failures such as data
        /// shorter than nPointsX are logged and rethrown with a hint.
        /// </summary>
        private void _Type0CalculationDfs1(UASDataClass dataClass, int i, List<XYZClass> xyzList, DfsItemInfo selectedItem, float[] data)
        {
            try
            {
                for (int k = 0; k < selectedItem.nPointsX; k++)
                {
                    XYZClass xyz = new XYZClass();
                    double x = dataClass.transectList[i].start_point_x;
                    double y = dataClass.transectList[i].start_point_y;
                    double xEnd = dataClass.transectList[i].end_point_x;
                    double yEnd = dataClass.transectList[i].end_point_y;
                    double length = selectedItem.DX * k;
                    double theta = Math.Atan2(yEnd - y, xEnd - x);
                    xyz.x = x + (length * Math.Cos(theta));
                    xyz.y = y + (length * Math.Sin(theta));
                    xyz.value = data[k];
                    xyzList.Add(xyz);
                }
            }
            catch (Exception ex)
            {
                _logger.Log("Type 0 calculation error. Are you missing the start and end point input? " + ex.Message);
                throw new Exception("Type 0 calculation error. Are you missing the start and end point input? " + ex.Message);
            }
        }

        /// <summary>
        /// Uses the same horizontal placement as the dfs1 case for each of the nPointsX columns,
        /// and for each column emits nPointsY layers from the top down. Layer j has z =
        /// bottom_level + DY * j and value data[k + (j - 1) * nPointsX], so data is read as rows of
        /// nPointsX values, one row per layer. With nPointsX 3, nPointsY 2, DY 0.5 and bottom_level
        /// -5, column 1 emits z -4 from data[4], then z -4.5 from data[1]. The lowest layer sits
        /// one DY above bottom_level.
        /// </summary>
        private void _Type0CalculationDfs2(UASDataClass dataClass, int i, List<XYZClass> xyzList, DfsItemInfo selectedItem, float[] data)
        {
            try
            {
                for (int k = 0; k < selectedItem.nPointsX; k++)
                {
                    var length = selectedItem.DX * k;
                    var layerThickness = selectedItem.DY;
                    for (int j = selectedItem.nPointsY; j > 0; j--)
                    {
                        XYZClass xyz = new XYZClass();
                        double x = dataClass.transectList[i].start_point_x;
                        double y = dataClass.transectList[i].start_point_y;
                        double xEnd = dataClass.transectList[i].end_point_x;
                        double yEnd = dataClass.transectList[i].end_point_y;
                        double z = dataClass.transectList[i].bottom_level;
                        double theta = Math.Atan2(yEnd - y, xEnd - x);
                        xyz.x = x + (length * Math.Cos(theta));
                        xyz.y = y + (length * Math.Sin(theta));
                        xyz.z = z + (layerThickness * j);
                        xyz.value = data[k + ((j - 1) * selectedItem.nPointsX)];
                        xyzList.Add(xyz);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Log("Type 0 calculation error. Are you missing the start and end point input? " + ex.Message);
                throw new Exception("Type 0 calculation error. Are you missing the start and end point input? " + ex.Message);
            }
        }


        /// <summary>
        /// Steps along a line through the grid origin (Easting, Northing), with GridOrientation in
        /// degrees setting its direction. The orientation is mapped to tempAngle, giving slope m
        /// and intercept b, and sign picks the way to move along the line; point k lies dx * k from
        /// the origin and gets data[k]. For orientation 30, tempAngle is 60 and m about 1.732, so
        /// with dx 10 point 1 lies 8.66 north and 5 east of the origin, a step of 10 at 30 degrees
        /// clockwise from north. Orientations outside -360..360 match no branch and keep tempAngle
        /// 0, a line parallel to x.
        /// </summary>
        private void _Type1CalculationDfs1(List<XYZClass> xyzList, double startpointx, double startpointy, double orientation, DfsItemInfo selectedItem, float dx, float[] data)
        {
            try
            {
                // Calculate n vector
                double tempAngle = 0;

                //Check the orientation to calculate angle for n vector
                //Case orientation in 1st quadrant cos=(-)+ sin=(+)+
                if (orientation > 0 && orientation <= 90)
                {
                    tempAngle = 90 - orientation;
                }
                //Case orientation in 2nd quadrant cos=(-)- sin=(+)+
                else if (orientation > 90 && orientation <= 180)
                {
                    tempAngle = -(orientation - 90);
                }
                //Case orientation in 3rd quadrant cos:(+)- sin:(-)-
                else if (orientation > 180 && orientation <= 270)
                {
                    tempAngle = 270 - orientation;
                }
                //Case orientation in 4th quadrant cos:(+)+ sin:(-)-
                else if (orientation > 270 && orientation <= 360)
                {
                    tempAngle = -(orientation - 270);
                }

                //Circularly negative rotation
                else if (orientation >= -90 && orientation <= 0)
                {
                    tempAngle = -(90 + orientation);
                }
                //Circularly negative rotation
                else if (orientation < -90 && orientation >= -180)
                {
                    tempAngle = -(orientation + 90);
                }
                //Circularly negative rotation
                else if (orientation < -180 && orientation >= -270)
                {
                    tempAngle = -(270 + orientation);
                }
                //Circularly negative rotation
                else if (orientation < -270 && orientation >= -360)
                {
                    tempAngle = -(270 + orientation);
                }

                //Calculate n
                //sign(1) means that
                //sin>0 then n(2)>0
                //sin<0 then n(2)<0
                int sign = 0;
                // sign is 1 for orientations in (0, 180] or below -180, and -1 otherwise,
                // including 0. It decides the direction of travel along the line; orientation -30
                // gives tempAngle -60, sign -1, and point 1 at 8.66 north and 5 west for dx 10.
                if (orientation > 0)
                {
                    if (orientation >= 0 && orientation <= 180)
                    {
                        sign = 1;
                    }
                    else
                        sign = -1;
                }
                else
                {
                    if (orientation <= 0 && orientation >= -180)
                    {
                        sign = -1;
                    }
                    else
                        sign = 1;
                }

                double m = 0;
                double b = 0;

                bool infflag = false;

                // m and b describe the line y = m x + b through the origin; each point's x is
                // recovered from its y through this line.
                m = Math.Tan(tempAngle / 180 * Math.PI);
                b = startpointy - m * startpointx;

                // New start coordinate 
                for (int k = 0; k < selectedItem.nPointsX; k++)
                {
                    XYZClass xyz = new XYZClass();
                    if (infflag != true)
                    {
                        // cosalpha, m / sqrt(1 + m²), is the sine of tempAngle for angles within
                        // 90 degrees, the y share of a unit step. When it rounds to 0 at five
                        // decimals the line is horizontal and x cannot be recovered from y, so x
                        // is stepped directly: orientation 90 moves east and 270 west. Orientation
                        // 0 gives tempAngle -90, cosalpha near -1 and sign -1, so y grows and
                        // points head north.
                        var cosalpha = m / Math.Sqrt(1 + m * m);
                        if (sign > 0)
                        {
                            if (Math.Round(cosalpha, 5) != 0)
                            {
                                xyz.y = dx * k * cosalpha + startpointy;
                                xyz.x = (xyz.y - b) / m;
                            }
                            else
                            {
                                xyz.y = startpointy;
                                xyz.x = dx * k + startpointx;
                            }

                        }
                        else
                        {
                            if (Math.Round(cosalpha, 5) != 0)
                            {
                                xyz.y = startpointy - dx * k * cosalpha;
                                xyz.x = (xyz.y - b) / m;
                            }
                            else
                            {
                                xyz.x = startpointx - dx * k;
                                xyz.y = startpointy;
                            }

                        }

                        if (Double.IsInfinity(m))
                            xyz.x = startpointx;
                    };

                    xyz.value = data[k];

                    xyzList.Add(xyz);
                }
            }
            catch (Exception ex)
            {
                _logger.Log("Type 1 calculation error. " + ex.Message);
                throw new Exception("Type 1 calculation error. " + ex.Message);
            }
        }

        /// <summary>
        /// Same placement along the orientation line as the dfs1 case for each of nPointsX columns,
        /// with nPointsY layers per column emitted from the deepest up. Layer k gets z = -DY * (k -
        /// 1) and value data[j + (k - 1) * nPointsX], so the first row of data lies at z 0 and
        /// later rows go deeper; bottom_level is not used. With nPointsY 3 and DY 2, each column
        /// emits z -4, -2 and 0.
        /// </summary>
        private void _Type1CalculationDfs2(List<XYZClass> xyzList, double startpointx, double startpointy, double orientation, DfsItemInfo selectedItem, float dx, float[] data)
        {
            try
            {
                // Calculate n vector
                double tempAngle = 0;

                //Check the orientation to calculate angle for n vector
                //Case orientation in 1st quadrant cos=(-)+ sin=(+)+
                if (orientation > 0 && orientation <= 90)
                {
                    tempAngle = 90 - orientation;
                }
                //Case orientation in 2nd quadrant cos=(-)- sin=(+)+
                else if (orientation > 90 && orientation <= 180)
                {
                    tempAngle = -(orientation - 90);
                }
                //Case orientation in 3rd quadrant cos:(+)- sin:(-)-
                else if (orientation > 180 && orientation <= 270)
                {
                    tempAngle = 270 - orientation;
                }
                //Case orientation in 4th quadrant cos:(+)+ sin:(-)-
                else if (orientation > 270 && orientation <= 360)
                {
                    tempAngle = -(orientation - 270);
                }

                //Circularly negative rotation
                else if (orientation >= -90 && orientation <= 0)
                {
                    tempAngle = -(90 + orientation);
                }
                //Circularly negative rotation
                else if (orientation < -90 && orientation >= -180)
                {
                    tempAngle = -(orientation + 90);
                }
                //Circularly negative rotation
                else if (orientation < -180 && orientation >= -270)
                {
                    tempAngle = -(270 + orientation);
                }
                //Circularly negative rotation
                else if (orientation < -270 && orientation >= -360)
                {
                    tempAngle = -(270 + orientation);
                }

                //Calculate n
                //sign(1) means that
                //sin>0 then n(2)>0
                //sin<0 then n(2)<0
                int sign = 0;
                if (orientation > 0)
                {
                    if (orientation >= 0 && orientation <= 180)
                    {
                        sign = 1;
                    }
                    else
                        sign = -1;
                }
                else
                {
                    if (orientation <= 0 && orientation >= -180)
                    {
                        sign = -1;
                    }
                    else
                        sign = 1;
                }

                double m = 0;
                double b = 0;

                bool infflag = false;

                // The angle mapping, sign rule and line here repeat _Type1CalculationDfs1, so a
                // change to one needs the same change in the other to keep dfs1 and dfs2 points
                // aligned.
                m = Math.Tan(tempAngle / 180 * Math.PI);
                b = startpointy - m * startpointx;

                // New start coordinate 
                for (int j = 0; j < selectedItem.nPointsX; j++)
                {
                    var layerThickness = selectedItem.DY;
                    for (int k = selectedItem.nPointsY; k > 0; k--)
                    {
                        XYZClass xyz = new XYZClass();
                        if (infflag != true)
                        {
                            var cosalpha = m / Math.Sqrt(1 + m * m);
                            if (sign > 0)
                            {
                                if (Math.Round(cosalpha, 5) != 0)
                                {
                                    xyz.y = dx * j * cosalpha + startpointy;
                                    xyz.x = (xyz.y - b) / m;
                                }
                                else
                                {
                                    xyz.y = startpointy;
                                    xyz.x = dx * j + startpointx;
                                }

                            }
                            else
                            {
                                if (Math.Round(cosalpha, 5) != 0)
                                {
                                    xyz.y = startpointy - dx * j * cosalpha;
                                    xyz.x = (xyz.y - b) / m;
                                }
                                else
                                {
                                    xyz.x = startpointx - dx * j;
                                    xyz.y = startpointy;
                                }

                            }

                            if (Double.IsInfinity(m))
                                xyz.x = startpointx;
                        };

                        xyz.z = 0 - (layerThickness * (k - 1));
                        xyz.value = data[j + ((k - 1) * selectedItem.nPointsX)];
                        xyzList.Add(xyz);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Log("Type 1 calculation error. " + ex.Message);
                throw new Exception("Type 1 calculation error. " + ex.Message);
            }
        }
    }
}
