/* Stand-in for the native CpuStressTest.dll that PerfTuneStressTest calls: InitStressTest prepares the
 * operands of the workload, BeginCpuStressTest loads numThreads threads with floating-point and integer work
 * for runTime seconds and returns when all of them have finished. Built into bin/libCpuStressTest.so. */
#include <math.h>
#include <pthread.h>
#include <time.h>

#define OPERAND_COUNT 1024

static double s_operands[OPERAND_COUNT];
static double s_endTime;
static volatile double s_sink;

void InitStressTest(void)
{
    for (int i = 0; i < OPERAND_COUNT; i++)
        s_operands[i] = 1.0 + (double)i / OPERAND_COUNT;
}

static double Now(void)
{
    struct timespec now;
    clock_gettime(CLOCK_MONOTONIC, &now);
    return now.tv_sec + now.tv_nsec / 1e9;
}

static void *StressThread(void *arg)
{
    unsigned long long mix = (unsigned long long)(size_t)arg + 1;
    double acc = 0.0;
    while (Now() < s_endTime)
    {
        for (int i = 0; i < OPERAND_COUNT; i++)
        {
            acc += sqrt(s_operands[i] * acc + s_operands[i]);
            mix = mix * 6364136223846793005ULL + 1442695040888963407ULL;
        }
        acc = fmod(acc, 1.0e6) + (double)(mix >> 60);
    }
    s_sink = acc;
    return NULL;
}

void BeginCpuStressTest(unsigned int numThreads, unsigned int runTime)
{
    pthread_t threads[numThreads > 0 ? numThreads : 1];
    unsigned int started = 0;

    s_endTime = Now() + runTime;
    for (; started < numThreads; started++)
    {
        if (pthread_create(&threads[started], NULL, StressThread, (void *)(size_t)started) != 0)
            break;
    }
    for (unsigned int i = 0; i < started; i++)
        pthread_join(threads[i], NULL);
}
