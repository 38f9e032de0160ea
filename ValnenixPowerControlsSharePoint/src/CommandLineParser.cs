using System.Collections.Generic;
using Valnenix.Branding.PCSPBrandConfig;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.PowerControls.SharePoint.RBS.Framework.RBSCommon;
using System.Text;
using Valnenix.PowerControls.SharePoint.Properties;
using Valnenix.Data.SharePoint;

namespace Valnenix.PowerControls.SharePoint
{

  //This class processes the incoming arguments and assigns them to the program tasks
  public class CommandLineParser
  {
    /// <summary>
    /// Gets the list of source files.
    /// </summary>
    /// <value>The source files.</value>
    public List<string> SourceFiles { get; private set; }
    /// <summary>
    /// Gets the temp path.
    /// </summary>
    /// <value>The temp path.</value>
    public string TempPath { get; private set; }
    /// <summary>
    /// Gets a value indicating whether [automatic open source].
    /// </summary>
    /// <value><c>true</c> if [automatic open source]; otherwise, <c>false</c>.</value>
    public bool AutoOpenSource { get; private set; }
    /// <summary>
    /// Initializes a new instance of the <see cref="CommandLineParser"/> class.
    /// </summary>
    public CommandLineParser()
    {
      InitializeArgumentsFieldsWithDefaultValues();
    }

    /// <summary>
    /// Process the command line arguments "-sourcefile", "-t" and "-a".
    /// </summary>
    /// <param name="args">Array of command line argument.</param>
    /// <exception cref="InvalidCommandArgumentException">Thrown when the one or more command line arguments are in an invalid format.</exception>
    public void ProcessCommandLineArguments(string[] args)
    {
      StringBuilder errMsgBuilder = new StringBuilder();

      var argCount = args.Length;
      // First clear the command line options, then initialized the field to defaults.
      RBSCommonSupport.ClearCommandLineOptions();
      // Resetting here as well as in the constructor lets the same parser be reused without values
      // from an earlier call leaking into this one.
      InitializeArgumentsFieldsWithDefaultValues();

      // With no arguments the defaults stand and nothing is thrown.
      if (argCount > 0)
      {
        var argx = 1;
        // as the argument order is based on Microsoft CLI standard style, can employ the first pass pre-scan to detect 
        // argumet with omitted prefix '-' character.
        var newargs = RBSCommonSupport.CommandLineArgumentPrescan(args);
        // The second pre-scan runs on the output of the first, so it sees arguments already
        // normalised with their '-' prefix.
        newargs = SharePointClmSecurity.CommandLineArgumentPreScan(newargs);
        {
          var argIndex = 0;
          // The index moves by 1 or 2 per pass, so newargs.Count is rechecked each time rather
          // than iterating a fixed range.
          while (argIndex < newargs.Count)
          {
            if (newargs[argIndex] == "-sourcefile")
            {
              try
              {
                // Reading argIndex + 1 throws when "-sourcefile" is the last token, and that
                // exception is what turns a missing value into an invalid-argument message. An
                // empty value is skipped silently.
                if (string.IsNullOrEmpty(newargs[argIndex + 1]) == false)
                {
                  // Repeated "-sourcefile" flags accumulate, so several sources can be given in
                  // one call.
                  SourceFiles.Add(newargs[argIndex + 1]);
                }
              }
              catch
              {
                errMsgBuilder.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_CMD_LINE_HELP_INVALID_ARGUMENT_TEXT), argx, newargs[argIndex], "");
              }
              // Skips the flag and its value together; when the flag is last, the catch has
              // already logged it and the loop then ends because argIndex passes Count.
              argIndex += 2;
            }
            else if (newargs[argIndex] == "-t")
            {
              try
              {
                if (string.IsNullOrEmpty(newargs[argIndex + 1]) == false)
                {
                  // A later "-t" overrides an earlier one; only the last non-empty value is kept.
                  TempPath = newargs[argIndex + 1];
                }
              }
              catch
              {
                errMsgBuilder.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_CMD_LINE_HELP_INVALID_ARGUMENT_TEXT), argx, newargs[argIndex], "");
              }
              argIndex += 2;
            }
            else if (newargs[argIndex] == "-a")
            {
              AutoOpenSource = true;
              argIndex++;
            }
            else
            {
              try
              {
                // The following token is echoed for context; if the unknown token is last,
                // indexing fails and the catch repeats the message with an empty third value.
                errMsgBuilder.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_CMD_LINE_HELP_INVALID_ARGUMENT_TEXT), argx, newargs[argIndex], newargs[argIndex + 1]);
              }
              catch
              {
                errMsgBuilder.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_CMD_LINE_HELP_INVALID_ARGUMENT_TEXT), argx, newargs[argIndex], "");
              }
              // Advances by one only, so the token after an unknown one is still parsed as a
              // possible flag.
              argIndex += 1;
            }
            // argx counts recognised groups, not raw tokens: "-sourcefile x -a" gives positions 1
            // and 2.
            argx++;
          }
        }

        // All bad arguments are collected first so the user sees every error at once, followed by
        // the full usage text, in a single exception.
        if (errMsgBuilder.Length > 0)
        {
          errMsgBuilder.AppendLine("");
          errMsgBuilder.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_CMD_LINE_HELP_SYNTAX_HEADING));
          errMsgBuilder.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_CMD_LINE_HELP_LINE0));
          errMsgBuilder.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_CMD_LINE_HELP_LINE1));
          errMsgBuilder.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_CMD_LINE_HELP_SOURCE_FOLDER));
          errMsgBuilder.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_CMD_LINE_HELP_TEMP_PATH));
          errMsgBuilder.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_CMD_LINE_HELP_AUTO_OPEN));
          errMsgBuilder.AppendFormat(StringExpander.ExpandTokenisedString(BrandResourceWrapper.BrandSpecific.TextProvider.Texts.IDS_BRAND_RBS_CLI_SYNTAX));
          errMsgBuilder.AppendFormat(StringExpander.ExpandTokenisedString(BrandResourceWrapper.BrandSpecific.TextProvider.Texts.IDS_BRAND_SERVER_SYNTAX));
          errMsgBuilder.AppendFormat(StringExpander.ExpandTokenisedString(Resources.STR_CMD_LINE_HELP_ARGUMENT_EXAMPLE_TEXT));
          errMsgBuilder.AppendFormat(StringExpander.ExpandTokenisedString(BrandResourceWrapper.BrandSpecific.TextProvider.Texts.IDS_BRAND_RBS_CLI_EXAMPLE));
          errMsgBuilder.AppendFormat(StringExpander.ExpandTokenisedString(BrandResourceWrapper.BrandSpecific.TextProvider.Texts.IDS_BRAND_SERVER_EXAMPLE));
          throw new InvalidCommandArgumentException(errMsgBuilder.ToString());
        }
      }
    }
    /// <summary>
    /// Initializes the argument fields with default values.
    /// </summary>
    private void InitializeArgumentsFieldsWithDefaultValues()
    {
        SourceFiles = new List<string>();
        TempPath = string.Empty;
        AutoOpenSource = false;
    }
  }

}
