/* Stand-in for the Steam native plug-in "unity_steam": no Steam client runs here.
   init_status() always answers false, so the game's licence check is refused; the other
   functions answer as a client with nothing stored: 0, false, an empty list. */
#include <stdint.h>
#include <stddef.h>

int init_status(void) { return 0; }
void run_callbacks(void) { }
int get_request_state(int64_t handle) { (void)handle; return -2; }
uint64_t get_steam_id(void) { return 0; }
void activate_game_overlay(const char *name) { (void)name; }
void activate_game_overlay_to_web_page(const char *url) { (void)url; }
int64_t request_leaderboard(const char *name) { (void)name; return 0; }
int64_t get_leaderboard(const char *name) { (void)name; return 0; }
int64_t request_entries(int64_t board, int start, int end) { (void)board; (void)start; (void)end; return 0; }
static const char *no_entries[1] = { NULL };
const char **get_entries(void) { return no_entries; }
int64_t request_upload_leaderboard_score(int64_t board, int score) { (void)board; (void)score; return 0; }
int get_achievement_state(const char *name) { (void)name; return 0; }
void set_achievement_state(const char *name, int state) { (void)name; (void)state; }
const char *get_achievement_display_attribute(const char *name, const char *key) { (void)name; (void)key; return ""; }
int64_t request_current_stats(void) { return 0; }
int64_t request_store_stats(void) { return 0; }
void reset_all_stats(int achievements_too) { (void)achievements_too; }
int get_stat_int(const char *name) { (void)name; return 0; }
void set_stat_int(const char *name, int value) { (void)name; (void)value; }
float get_stat_float(const char *name) { (void)name; return 0; }
void set_stat_float(const char *name, float value) { (void)name; (void)value; }
int is_game_overlay_active(void) { return 0; }
int file_write(const char *filename, void *data, int size) { (void)filename; (void)data; (void)size; return 0; }
int file_read(const char *filename, void *data, int size) { (void)filename; (void)data; (void)size; return 0; }
int get_file_size(const char *filename) { (void)filename; return 0; }
