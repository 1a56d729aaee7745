/*
 * Drives Module's drawing, keyboard and timing routines on a live X display, with xdotool pressing
 * keys and finding windows and mono running the built program. The drawing tests make a back
 * buffer with dg_createBB, set the global bai to choose plain or doubled output, draw, and read
 * pixels back with GetPixel as Windows colour values. The key tests share the whole display's
 * keyboard, so every key they press down must be released before they end.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Xunit;

// Each test sets bai itself: Module's globals are shared, so the tests run one at a time.
public unsafe class ModuleTests
{
    /// <summary>
    /// Pure white, RGB(255,255,255), is the colour that untouched back-buffer pixels read as.
    /// </summary>
    const uint White = 0xFFFFFF;

    // Runs a command on the test's X display and returns its exit code.
    static int Run(string file, string args)
    {
        // With UseShellExecute off, the program runs directly, and Run blocks until it exits.
        using (Process p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false }))
        {
            p.WaitForExit();
            return p.ExitCode;
        }
    }

    // getch waits for a key without end, so a key it misses fails the test instead of hanging it.
    static int Getch()
    {
        Task<int> key = Task.Run(() => Module.getch());
        Assert.True(key.Wait(10000), "getch saw no key");
        return key.Result;
    }

    [Fact]
    public void StartOpensTheWindowAndAKeyQuitsWithExitCodeOne()
    {
        ProcessStartInfo start = new ProcessStartInfo("mono", "Program.exe") {
            WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false };
        using (Process p = Process.Start(start))
        {
            // xdotool with --sync waits until a window titled exactly Program exists, and timeout
            // stops it after 30 seconds, so a zero exit code means the window opened.
            Assert.Equal(0, Run("timeout", "30 xdotool search --sync --name ^Program$"));
            Run("xdotool", "keydown Return");
            // Return stays down while the program is waited on, so the key state is still down
            // whenever the program checks it; the keyup runs even if it never exits.
            bool exited = p.WaitForExit(10000);
            Run("xdotool", "keyup Return");
            if (!exited) p.Kill();
            Assert.True(exited);
            Assert.Equal(1, p.ExitCode);
        }
        // Once the program has exited, the search finds no window and exits non-zero.
        Assert.NotEqual(0, Run("xdotool", "search --name ^Program$"));
    }

    [Fact]
    public void KbhitAndGetchReadTheKeysThatAreDown()
    {
        try
        {
            // No key may be down yet, or every later check shifts.
            Assert.Equal(0, Module.kbhit());
            Run("xdotool", "keydown a");
            Assert.Equal(1, Module.kbhit());
            Assert.Equal('a', Getch());
            Run("xdotool", "keyup a keydown 7");
            Assert.Equal('7', Getch());
            Run("xdotool", "keyup 7 keydown Return");
            Assert.Equal(13, Getch());
            Run("xdotool", "keyup Return keydown Up");
            Assert.Equal(72, Getch());
            // The later check wins: the arrow over the letter.
            Run("xdotool", "keydown a");
            Assert.Equal(72, Getch());
        }
        finally
        {
            // Releases every key pressed above, even after a failed assert, so later tests do not
            // start with keys held down.
            Run("xdotool", "keyup a 7 Return Up");
        }
    }

    [Fact]
    public void PsetSetsOnePixelOrTheWholeDoubledBlock()
    {
        HDC__* bb = Module.dg_createBB();
        Module.bai = 0;
        Module.dg_pset(bb, 3, 4, 0x1234);
        Assert.Equal(0x1234u, Module.dg_pget(bb, 3, 4));
        // At bai 0 the neighbour at (4,4) stays white, so exactly one pixel was set.
        Assert.Equal(White, Module.GetPixel(bb, 4, 4));
        Module.bai = 1;
        Module.dg_pset(bb, 3, 4, 0x55);
        Assert.Equal(0x55u, Module.dg_pget(bb, 3, 4));
        // i%2 and i/2 walk the block (6,8), (7,8), (6,9), (7,9): the point (3,4) doubled to (6,8),
        // two pixels wide and two high.
        for (int i = 0; i < 4; i++)
            Assert.Equal(0x55u, Module.GetPixel(bb, 6 + i % 2, 8 + i / 2));
        Assert.Equal(White, Module.GetPixel(bb, 8, 8));
        Module.dg_deleteBB(bb);
    }

    [Fact]
    public void LinesStepAsTheirCommentsSayDrawBothEndsAndAZeroWidthNothing()
    {
        HDC__* bb = Module.dg_createBB();
        Module.bai = 0;
        Module.dg_line(bb, 0, 0, 4, 2, 0);
        // The y expected at each x from 0 to 4 on the line from (0,0) to (4,2), which rises one
        // row every two columns.
        int[] ys = { 0, 0, 1, 1, 2 };
        for (int x = 0; x < 5; x++)
            for (int y = 0; y < 3; y++)
                Assert.Equal(y == ys[x] ? 0 : White, Module.GetPixel(bb, x, y));
        // Drawn bottom to top; rows 1 and 8 must stay white, so only 2 to 7 inclusive are set.
        Module.dg_line(bb, 5, 7, 5, 2, 0);
        for (int y = 1; y <= 8; y++)
            Assert.Equal(y >= 2 && y <= 7 ? 0 : White, Module.GetPixel(bb, 5, y));
        Module.dg_line(bb, 12, 3, 9, 3, 0);
        for (int x = 8; x <= 13; x++)
            Assert.Equal(x >= 9 && x <= 12 ? 0 : White, Module.GetPixel(bb, x, 3));
        // With these arguments neither call may mark (20,20).
        Module.dg_xline(bb, 20, 20, 0, 0);
        Module.dg_yline(bb, 20, 20, 0, 0);
        Assert.Equal(White, Module.GetPixel(bb, 20, 20));
        Module.dg_deleteBB(bb);
    }

    [Fact]
    public void CircleStartsAtCxPlusRMinusOneAndStaysOnItsOutline()
    {
        HDC__* bb = Module.dg_createBB();
        Module.bai = 0;
        Module.dg_circle(bb, 50, 50, 20, 0);
        // The right end lands at cx+r-1 = 69, while the bottom end lands at cy+r = 70.
        Assert.Equal(0u, Module.GetPixel(bb, 69, 50));
        Assert.Equal(0u, Module.GetPixel(bb, 50, 70));
        // Truncation moves each point by less than a pixel on each axis.
        for (int x = 0; x < 100; x++)
            for (int y = 0; y < 100; y++)
                if (Module.GetPixel(bb, x, y) == 0) {
                    int d = (x - 50) * (x - 50) + (y - 50) * (y - 50);
                    // With radius 20, every set pixel's squared distance must lie between 18.5² =
                    // 342.25 and 21.5² = 462.25.
                    Assert.True(Math.Abs(x - 50) <= 20 && Math.Abs(y - 50) <= 20 && d > 18.5 * 18.5 && d < 21.5 * 21.5, x + "," + y);
                }
        Module.dg_deleteBB(bb);
    }

    [Fact]
    public void BitmapCopiesDoubleSkipTheKeyColourAndStretch()
    {
        HDC__* bb = Module.dg_createBB();
        // A 32x8 memory bitmap whose unset pixels read black, as the asserts at 20 and 83 show;
        // only (1,0) is green.
        HDC__* src = Module.CreateCompatibleDC(null);
        Module.SelectObject(src, Module.CreateCompatibleBitmap(src, 32, 8));
        Module.SetPixel(src, 1, 0, 0x00FF00);
        // bai 1 doubles place and size: x=10 and width 32 become 64 pixels wide at 20.
        Module.bai = 1;
        Module.dg_drawbmp(bb, 10, 5, 32, 8, src);
        // The doubled copy spans x 20 to 83 and y 10 to 25, since y=5 and height 8 become 10 and
        // 16.
        Assert.Equal(White, Module.GetPixel(bb, 19, 10));
        Assert.Equal(0u, Module.GetPixel(bb, 20, 10));
        Assert.Equal(0u, Module.GetPixel(bb, 83, 25));
        Assert.Equal(White, Module.GetPixel(bb, 84, 25));
        Assert.Equal(White, Module.GetPixel(bb, 83, 26));
        // Black is the key here, so only the green pixel is copied.
        Module.bai = 0;
        Module.dg_drawbmp3(bb, 200, 200, 4, 1, src, 0, 0, 0);
        Assert.Equal(White, Module.GetPixel(bb, 200, 200));
        Assert.Equal(0x00FF00u, Module.GetPixel(bb, 201, 200));
        // A 4x1 source stretched onto 8x2.
        Module.dg_drawbmp4(bb, 200, 300, 8, 2, src, 0, 0, 4, 1, 0x123456);
        for (int x = 200; x < 208; x++)
            Assert.Equal(x == 202 || x == 203 ? 0x00FF00u : 0, Module.GetPixel(bb, x, 301));
        Module.dg_deletebmp(src);
        Module.dg_deleteBB(bb);
    }

    [Fact]
    public void BackBufferStartsWhiteAndFlipCopiesIt()
    {
        HDC__* bb = Module.dg_createBB();
        HDC__* dst = Module.dg_createBB();
        Assert.Equal(White, Module.GetPixel(bb, 0, 0));
        Assert.Equal(White, Module.GetPixel(bb, 1279, 1023));
        // Raster operation 0x42 is BLACKNESS, so any white in dst after the flip must come from
        // bb.
        Module.PatBlt(dst, 0, 0, 1280, 1024, 0x42);
        Module.SetPixel(bb, 1279, 1023, 0x123456);
        Module.dg_flip(dst, bb);
        Assert.Equal(White, Module.GetPixel(dst, 0, 0));
        Assert.Equal(0x123456u, Module.GetPixel(dst, 1279, 1023));
        Module.dg_deleteBB(dst);
        Module.dg_deleteBB(bb);
    }

    [Fact]
    public void SetfontMakesANewFont()
    {
        // The face name is allocated on the unmanaged heap and freed at the end of the test.
        sbyte* face = (sbyte*)Marshal.StringToHGlobalAnsi("Courier New");
        Module.hfont = null;
        Module.dg_setfont(face, 8, 16);
        Assert.True(Module.hfont != null);
        // The second call deletes the first font and makes a live one in its place.
        Module.dg_setfont(face, 8, 16);
        // DeleteObject returning 1 shows that the font now held in hfont is valid.
        Assert.Equal(1, Module.DeleteObject(Module.hfont));
        Module.hfont = null;
        Marshal.FreeHGlobal((IntPtr)face);
    }

    [Fact]
    public void WaitSleepsAHundredThousandthOfItsCountInMilliseconds()
    {
        Stopwatch watch = Stopwatch.StartNew();
        Module.wait(5000000);
        // 5,000,000 hundred-thousandths of a millisecond is 50 ms.
        Assert.True(watch.ElapsedMilliseconds >= 50);
    }
}
