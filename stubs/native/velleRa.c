/* Stand-in for VelleRa, the POS program the console watches (frmMain checks
 * Process.GetProcessesByName("VelleRa") and closes itself when none runs). It only has to
 * be a running process whose executable file is named VelleRa: it waits until stopped. */
#include <unistd.h>

int main(void)
{
    for (;;) pause();
}
