/*
 * Stand-in for the native PerfTuneAppMutex.dll: the lock that one process at a time holds to tune
 * the machine, and a callback when a process takes it. Built with gcc into bin/libPerfTuneAppMutex.so.
 *
 * The lock is an exclusive flock on a file (PERFTUNE_APPMUTEX_FILE, default
 * /tmp/PerfTuneAppMutex.lock). The holder writes "<pid> <count>" into the file, the count going up
 * by one with each acquisition; a watcher thread started by RegisterMutexAcquiredCallback sees the
 * count change and calls back with whether this process took the lock.
 */
#include <fcntl.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <unistd.h>

typedef void (*MutexAcquiredCallback)(unsigned char thisProcess);

static pthread_mutex_t s_lock = PTHREAD_MUTEX_INITIALIZER;
static int s_fd = -1;
static int s_held = 0;
static MutexAcquiredCallback s_callback = NULL;

static char s_path[4096];

/* The file the environment names now; when it names another one, the old file is closed, which
 * gives up a lock held on it. */
static int open_file(void)
{
    const char *path = getenv("PERFTUNE_APPMUTEX_FILE");
    if (!path)
        path = "/tmp/PerfTuneAppMutex.lock";
    if (s_fd >= 0 && strcmp(path, s_path) != 0)
    {
        close(s_fd);
        s_fd = -1;
        s_held = 0;
    }
    if (s_fd < 0)
    {
        snprintf(s_path, sizeof(s_path), "%s", path);
        s_fd = open(path, O_RDWR | O_CREAT, 0666);
    }
    return s_fd >= 0;
}

static void read_owner(long *pid, long *count)
{
    char buf[64] = { 0 };
    *pid = 0;
    *count = 0;
    if (pread(s_fd, buf, sizeof(buf) - 1, 0) > 0)
        sscanf(buf, "%ld %ld", pid, count);
}

unsigned char IsInitialized(void)
{
    pthread_mutex_lock(&s_lock);
    int ok = open_file();
    pthread_mutex_unlock(&s_lock);
    return ok;
}

unsigned char AcquirePerfTuneLock(void)
{
    pthread_mutex_lock(&s_lock);
    int ok = open_file() && flock(s_fd, LOCK_EX | LOCK_NB) == 0;
    if (ok && !s_held)
    {
        long pid, count;
        char buf[64];
        read_owner(&pid, &count);
        int n = snprintf(buf, sizeof(buf), "%ld %ld\n", (long)getpid(), count + 1);
        if (ftruncate(s_fd, 0) != 0 || pwrite(s_fd, buf, n, 0) != n)
        {
            flock(s_fd, LOCK_UN);
            ok = 0;
        }
        s_held = ok;
    }
    pthread_mutex_unlock(&s_lock);
    return ok;
}

unsigned char ReleasePerfTuneLock(void)
{
    pthread_mutex_lock(&s_lock);
    int ok = s_held && flock(s_fd, LOCK_UN) == 0;
    if (ok)
        s_held = 0;
    pthread_mutex_unlock(&s_lock);
    return ok;
}

static void *watch(void *arg)
{
    long pid, count, seen;
    pthread_mutex_lock(&s_lock);
    read_owner(&pid, &seen);
    pthread_mutex_unlock(&s_lock);
    for (;;)
    {
        usleep(200 * 1000);
        pthread_mutex_lock(&s_lock);
        read_owner(&pid, &count);
        MutexAcquiredCallback cb = s_callback;
        pthread_mutex_unlock(&s_lock);
        if (count != seen)
        {
            seen = count;
            if (cb)
                cb(pid == (long)getpid());
        }
    }
    return arg;
}

unsigned char RegisterMutexAcquiredCallback(MutexAcquiredCallback callback)
{
    pthread_t thread;
    pthread_mutex_lock(&s_lock);
    int ok = open_file();
    int start = ok && s_callback == NULL;
    s_callback = callback;
    pthread_mutex_unlock(&s_lock);
    if (start)
    {
        ok = pthread_create(&thread, NULL, watch, NULL) == 0;
        if (ok)
            pthread_detach(thread);
    }
    return ok;
}
