using System;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

// Finds a shown form's controls by name and lets its timers run, as a user waiting would.
static class Ui {
    /// <summary>
    /// Single throws when the name matches no control or more than one.
    /// </summary>
    public static T Get<T>( Form form, string name ) where T : Control {
        return (T)form.Controls.Find( name, true ).Single();
    }

    public static string Info( Form form ) {
        return Get<TextBox>( form, "textBoxInfo" ).Text;
    }

    public static void Click( Form form, string name ) {
        Get<Button>( form, name ).PerformClick();
    }

    /// <summary>
    /// Pumps messages so the form's timers tick on this thread. The final check lets a condition
    /// met at the deadline pass, and WaitFor(() =&gt; false, n) just waits n ms.
    /// </summary>
    public static bool WaitFor( Func<bool> done, int timeoutMs = 5000 ) {
        Stopwatch watch = Stopwatch.StartNew();
        while ( !done() && watch.ElapsedMilliseconds < timeoutMs ) {
            Application.DoEvents();
            Thread.Sleep( 10 );
        }
        return done();
    }

    public static IntPtr[] Handles( string info ) {
        return Regex.Matches( info, @"Handle\d+ = (\d+)" ).Cast<Match>()
            .Select( m => new IntPtr( long.Parse( m.Groups[1].Value ) ) ).ToArray();
    }

    // Runs the action with one of the stand-in driver's settings (SXUSB_CAMERAS, SXUSB_UNREADABLE) set.
    public static void WithSetting( string variable, string value, Action action ) {
        Environment.SetEnvironmentVariable( variable, value );
        try {
            action();
        }
        finally {
            // Null removes the variable, even if the action throws.
            Environment.SetEnvironmentVariable( variable, null );
        }
    }
}
