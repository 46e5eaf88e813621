/*
 * Stand-in for the Starlight Xpress USB camera driver SxUSB.dll: it is not the
 * maker's driver and talks to no hardware. It simulates the cameras that the
 * programs in this repository drive (an H694 with cooler and shutter, and a
 * LodeStar guider), written from the programs' own DllImports and comments.
 * SXUSB_CAMERAS (0 to 2, default 2) says how many are plugged in at each sxOpen;
 * SXUSB_UNREADABLE (a camera's index) makes that camera's parameters read fail.
 */
#include <math.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define MAX_CAMERAS 2
#define AMBIENT 2930.0          /* 20.0 C in tenths of a kelvin */
#define COOLING_RATE 30.0       /* tenths of a degree per second */
#define BIAS 100.0

struct ccd_params {             /* field order of the C# struct t_sxccd_params */
    uint16_t hfront_porch, hback_porch, width, vfront_porch, vback_porch, height;
    float pix_width, pix_height;
    uint16_t color_matrix;
    uint8_t bits_per_pixel, num_serial_ports, extra_caps, vclk_delay;
};

struct model {
    uint16_t number;
    uint32_t firmware;
    uint16_t build;
    struct ccd_params params;
};

static const struct model models[MAX_CAMERAS] = {
    { 0x57, 0x00010012, 1147, { 16, 12, 2750, 8, 4, 2200, 4.54f, 4.54f, 0, 16, 0, 0x34, 0 } },
    { 0x46, 0x00010004, 0, { 23, 40, 752, 5, 10, 580, 8.6f, 8.3f, 0, 16, 1, 0x09, 0 } },
};

struct camera {
    int open;
    const struct model *model;
    uint16_t shutter;
    double timer_end;           /* seconds on the monotonic clock */
    double exposure_start;
    uint8_t cooler_on;
    double set_point, temperature, temperature_time;
    uint16_t *frame;
    uint32_t frame_count;
};

static struct camera cameras[MAX_CAMERAS];

static double now(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec + ts.tv_nsec / 1e9;
}

static void sleep_ms(uint32_t msec)
{
    struct timespec ts = { msec / 1000, (long)(msec % 1000) * 1000000L };
    nanosleep(&ts, NULL);
}

static struct camera *camera_of(void *handle)
{
    for (int i = 0; i < MAX_CAMERAS; i++)
        if (handle == &cameras[i] && cameras[i].open) return &cameras[i];
    return NULL;
}

int sxOpen(void **handles)
{
    const char *env = getenv("SXUSB_CAMERAS");
    int count = env ? atoi(env) : MAX_CAMERAS;
    if (count < 0) count = 0;
    if (count > MAX_CAMERAS) count = MAX_CAMERAS;
    for (int i = 0; i < MAX_CAMERAS; i++) {
        free(cameras[i].frame);
        memset(&cameras[i], 0, sizeof cameras[i]);
        if (i >= count) continue;
        cameras[i].open = 1;
        cameras[i].model = &models[i];
        cameras[i].exposure_start = cameras[i].temperature_time = now();
        cameras[i].temperature = cameras[i].set_point = AMBIENT;
        handles[i] = &cameras[i];
    }
    return count;
}

int sxClose(void *handle)
{
    struct camera *cam = camera_of(handle);
    if (!cam) return 0;
    cam->open = 0;
    return 1;
}

uint32_t sxGetDLLVersion(void)
{
    return 1u << 24 | 3u << 16 | 7u;
}

uint32_t sxGetCameraParams(void *handle, uint16_t camIndex, struct ccd_params *params)
{
    struct camera *cam = camera_of(handle);
    const char *unreadable = getenv("SXUSB_UNREADABLE");
    (void)camIndex;
    if (!cam || (unreadable && atoi(unreadable) == cam - cameras)) return 0;
    *params = cam->model->params;
    return 1;
}

uint16_t sxGetCameraModel(void *handle)
{
    struct camera *cam = camera_of(handle);
    return cam ? cam->model->number : 0;
}

uint32_t sxGetFirmwareVersion(void *handle)
{
    struct camera *cam = camera_of(handle);
    return cam ? cam->model->firmware : 0;
}

uint16_t sxGetBuildNumber(void *handle)
{
    struct camera *cam = camera_of(handle);
    return cam ? cam->model->build : 0;
}

int sxSetShutter(void *handle, uint16_t state)
{
    struct camera *cam = camera_of(handle);
    if (!cam) return 0;
    cam->shutter = state ? 1 : 0;
    return cam->shutter;
}

uint32_t sxSetTimer(void *handle, uint32_t msec)
{
    struct camera *cam = camera_of(handle);
    if (!cam) return 0;
    cam->timer_end = now() + msec / 1000.0;
    return msec;
}

uint32_t sxGetTimer(void *handle)
{
    struct camera *cam = camera_of(handle);
    if (!cam) return 0;
    double left = cam->timer_end - now();
    return left > 0 ? (uint32_t)ceil(left * 1000.0) : 0;
}

int sxClearPixels(void *handle, uint16_t flags, uint16_t camIndex)
{
    struct camera *cam = camera_of(handle);
    (void)flags; (void)camIndex;
    if (!cam) return 0;
    cam->exposure_start = now();
    return 1;
}

/* Counts per millisecond that a CCD pixel gathers: a gradient and a bright spot. */
static double signal_rate(const struct ccd_params *p, int x, int y)
{
    double dx = x - p->width * 0.25, dy = y - p->height * 0.3;
    double radius = (p->width < p->height ? p->width : p->height) / 12.0;
    return 4.0 + 20.0 * x / p->width + 10.0 * y / p->height
        + 60.0 * exp(-(dx * dx + dy * dy) / (2.0 * radius * radius));
}

int sxLatchPixels(void *handle, uint16_t flags, uint16_t camIndex, uint16_t xoffset, uint16_t yoffset,
                  uint16_t width, uint16_t height, uint16_t xbin, uint16_t ybin)
{
    struct camera *cam = camera_of(handle);
    (void)flags; (void)camIndex;
    if (!cam || xbin == 0 || ybin == 0) return 0;
    double msec = (now() - cam->exposure_start) * 1000.0;
    uint32_t columns = width / xbin, rows = height / ybin;
    uint16_t *frame = realloc(cam->frame, (size_t)columns * rows * sizeof *frame + 1);
    if (!frame) return 0;
    cam->frame = frame;
    cam->frame_count = columns * rows;
    for (uint32_t r = 0; r < rows; r++)
        for (uint32_t c = 0; c < columns; c++) {
            double value = BIAS;
            for (int j = 0; j < ybin; j++)
                for (int i = 0; i < xbin; i++)
                    value += msec * signal_rate(&cam->model->params, xoffset + c * xbin + i, yoffset + r * ybin + j);
            frame[r * columns + c] = value > 65535.0 ? 65535 : (uint16_t)value;
        }
    return 1;
}

int sxExposePixels(void *handle, uint16_t flags, uint16_t camIndex, uint16_t xoffset, uint16_t yoffset,
                   uint16_t width, uint16_t height, uint16_t xbin, uint16_t ybin, uint32_t msec)
{
    if (!sxClearPixels(handle, flags, camIndex)) return 0;
    sleep_ms(msec);
    return sxLatchPixels(handle, flags, camIndex, xoffset, yoffset, width, height, xbin, ybin);
}

/* The trigger is taken as arriving at once. */
int sxExposePixelsGated(void *handle, uint16_t flags, uint16_t camIndex, uint16_t xoffset, uint16_t yoffset,
                        uint16_t width, uint16_t height, uint16_t xbin, uint16_t ybin, uint32_t msec)
{
    return sxExposePixels(handle, flags, camIndex, xoffset, yoffset, width, height, xbin, ybin, msec);
}

int sxReadPixels(void *handle, uint16_t *pixels, uint32_t count)
{
    struct camera *cam = camera_of(handle);
    if (!cam || !cam->frame) return 0;
    if (count > cam->frame_count) count = cam->frame_count;
    memcpy(pixels, cam->frame, (size_t)count * sizeof *pixels);
    return (int)count;
}

/* Moves the temperature toward the set point while cooling, toward ambient while not. */
static void update_temperature(struct camera *cam)
{
    double t = now(), step = (t - cam->temperature_time) * COOLING_RATE;
    double target = cam->cooler_on ? cam->set_point : AMBIENT;
    cam->temperature_time = t;
    if (fabs(target - cam->temperature) <= step) cam->temperature = target;
    else cam->temperature += target > cam->temperature ? step : -step;
}

uint16_t sxGetCoolerTemp(void *handle, uint8_t *status, uint16_t *temperature)
{
    struct camera *cam = camera_of(handle);
    if (!cam) return 0;
    update_temperature(cam);
    *status = cam->cooler_on;
    *temperature = (uint16_t)lround(cam->temperature);
    return 1;
}

uint16_t sxSetCooler(void *handle, uint8_t status, uint16_t setTemp, uint8_t *retStatus, uint16_t *retTemp)
{
    struct camera *cam = camera_of(handle);
    if (!cam) return 0;
    update_temperature(cam);
    cam->cooler_on = status ? 1 : 0;
    cam->set_point = setTemp;
    return sxGetCoolerTemp(handle, retStatus, retTemp);
}
