/* Stand-in for the PC-DMIS program (PCDLRN.exe), not PC-DMIS itself: a native process named PCDLRN that runs
   until it is ended, so that the code's process checks see PC-DMIS running. Its arguments stay in its command line. */
#include <stdio.h>
#include <unistd.h>

int main(void)
{
  /* Let go of the starter's output, as a program with a window of its own does. */
  freopen("/dev/null", "r", stdin);
  freopen("/dev/null", "w", stdout);
  freopen("/dev/null", "w", stderr);
  for (;;)
    pause();
}
