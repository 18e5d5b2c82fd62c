/*
 * Stand-in for SQLite.Interop.dll, the native part of System.Data.SQLite.Core 1.0.115.5, which the
 * package does not ship for Linux Arm64. It is not the package's library: it exports only the entry
 * points that the managed assembly calls on Entity Framework's paths, each under the "SI..." name
 * that the assembly imports (valid for 1.0.115.5 only), as thin wrappers over the system's
 * libsqlite3, and registers the two SQL functions that EF 6 emits: last_rows_affected() and
 * CHARINDEX(). Built by the project file on Linux Arm64 only:
 *   gcc -shared -fPIC -O2 -o SQLite.Interop.dll SQLite.Interop.c -lsqlite3
 */
#include <sqlite3.h>
#include <stdint.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))

static const char *with_len(const char *s, int *len)
{
    *len = s ? (int)strlen(s) : 0;
    return s;
}

/* last_rows_affected(): rows changed by the last statement on this connection. */
static void last_rows_affected(sqlite3_context *ctx, int argc, sqlite3_value **argv)
{
    sqlite3_result_int(ctx, sqlite3_changes(sqlite3_context_db_handle(ctx)));
}

/* Counts UTF-8 characters in the first n bytes of s. */
static int utf8_chars(const unsigned char *s, int n)
{
    int count = 0;
    for (int i = 0; i < n; i++)
        if ((s[i] & 0xC0) != 0x80) count++;
    return count;
}

/* CHARINDEX(needle, haystack[, start]): 1-based character position of needle, 0 when absent. */
static void charindex(sqlite3_context *ctx, int argc, sqlite3_value **argv)
{
    const unsigned char *needle = sqlite3_value_text(argv[0]);
    const unsigned char *haystack = sqlite3_value_text(argv[1]);
    if (!needle || !haystack) { sqlite3_result_null(ctx); return; }
    int start = argc > 2 ? sqlite3_value_int(argv[2]) : 1;
    const unsigned char *from = haystack;
    for (int skipped = 1; skipped < start && *from; skipped++)
        for (from++; (*from & 0xC0) == 0x80; from++) ;
    const char *found = strstr((const char *)from, (const char *)needle);
    sqlite3_result_int(ctx, found ? utf8_chars(haystack, (int)((const unsigned char *)found - haystack)) + 1 : 0);
}

EXPORT int SIfcfad09d1b0a60ec(const char *filename, const char *vfs, int flags, int extFuncs, sqlite3 **db)
{
    int rc = sqlite3_open_v2(filename, db, flags, vfs);
    if (rc == SQLITE_OK && !(extFuncs & (1 << 2))) {
        sqlite3_create_function(*db, "last_rows_affected", 0, SQLITE_UTF8, 0, last_rows_affected, 0, 0);
        sqlite3_create_function(*db, "CHARINDEX", 2, SQLITE_UTF8 | SQLITE_DETERMINISTIC, 0, charindex, 0, 0);
        sqlite3_create_function(*db, "CHARINDEX", 3, SQLITE_UTF8 | SQLITE_DETERMINISTIC, 0, charindex, 0, 0);
    }
    return rc;
}

EXPORT int SIa1d7e21a548b910c(sqlite3 *db) { return sqlite3_close_v2(db); }

EXPORT int SIdca7c218fe9393fb(sqlite3 *db, const char *sql, int nBytes, sqlite3_stmt **stmt, const char **tail, int *nRemain)
{
    int rc = sqlite3_prepare_v2(db, sql, nBytes, stmt, tail);
    if (nBytes < 0) nBytes = (int)strlen(sql);
    *nRemain = *tail ? nBytes - (int)(*tail - sql) : 0;
    return rc;
}

EXPORT int SI7a4943591207dd14(sqlite3_stmt *stmt) { return sqlite3_reset(stmt); }
EXPORT int SIdbbe1b52f304f379(sqlite3_stmt *stmt) { return sqlite3_finalize(stmt); }
EXPORT int SI6e6c544c028b2de9(sqlite3 *db) { return sqlite3_changes(db); }
EXPORT int SI9c6d7cd7b7d38055(sqlite3_stmt *stmt) { return sqlite3_step(stmt); }

EXPORT const char *SIa9b758d3ae2e9aea(sqlite3_stmt *stmt, int i, int *len) { return with_len(sqlite3_bind_parameter_name(stmt, i), len); }
EXPORT const char *SI8dd2c969f2a6a31e(sqlite3_stmt *stmt, int i, int *len) { return with_len(sqlite3_column_decltype(stmt, i), len); }
EXPORT const char *SI64119fb980b7e962(sqlite3_stmt *stmt, int i, int *len) { return with_len(sqlite3_column_name(stmt, i), len); }
EXPORT const char *SI9bf461db9bf83c22(sqlite3 *db, int *len) { return with_len(sqlite3_errmsg(db), len); }
EXPORT const unsigned char *SIe2cb515ade8c0235(sqlite3_stmt *stmt, int i, int *len)
{
    const unsigned char *text = sqlite3_column_text(stmt, i);
    *len = sqlite3_column_bytes(stmt, i);
    return text;
}

EXPORT double SIa3f7b31190ce0815(sqlite3_stmt *stmt, int i) { return sqlite3_column_double(stmt, i); }
EXPORT int SIbff6307869d58daf(sqlite3_stmt *stmt, int i) { return sqlite3_column_int(stmt, i); }
EXPORT sqlite3_int64 SIf8364af380546f2d(sqlite3_stmt *stmt, int i) { return sqlite3_column_int64(stmt, i); }
EXPORT const void *SIbc9b0b73a965892b(sqlite3_stmt *stmt, int i) { return sqlite3_column_blob(stmt, i); }
EXPORT int SId99ac2a61d035e11(sqlite3_stmt *stmt, int i) { return sqlite3_column_bytes(stmt, i); }
EXPORT int SIf8ee6276be88ce12(sqlite3_stmt *stmt) { return sqlite3_column_count(stmt); }
EXPORT int SI4983499b64278231(sqlite3_stmt *stmt, int i) { return sqlite3_column_type(stmt, i); }
EXPORT int SI31a566678d8c54ab(sqlite3_stmt *stmt) { return sqlite3_bind_parameter_count(stmt); }
EXPORT int SIb4089165600bb7f5(sqlite3_stmt *stmt) { return sqlite3_stmt_readonly(stmt); }

EXPORT int SId6deafdcc0c75049(sqlite3_stmt *stmt, int i, const void *value, int n, void (*destructor)(void *)) { return sqlite3_bind_blob(stmt, i, value, n, destructor); }
EXPORT int SI5b7374ef2d63d8eb(sqlite3_stmt *stmt, int i, double value) { return sqlite3_bind_double(stmt, i, value); }
EXPORT int SIde347320a2d725fa(sqlite3_stmt *stmt, int i, int value) { return sqlite3_bind_int(stmt, i, value); }
EXPORT int SI46481015c7f49c68(sqlite3_stmt *stmt, int i, sqlite3_int64 value) { return sqlite3_bind_int64(stmt, i, value); }
EXPORT int SIa618e7f1e95b5c32(sqlite3_stmt *stmt, int i) { return sqlite3_bind_null(stmt, i); }
EXPORT int SI2bc16556d60ccfcd(sqlite3_stmt *stmt, int i, const char *value, int n, void (*destructor)(void *)) { return sqlite3_bind_text(stmt, i, value, n, destructor); }

EXPORT int SI3d45b939740dff51(sqlite3 *db) { return sqlite3_get_autocommit(db); }
EXPORT sqlite3_int64 SI3f596ca698b243fc(sqlite3 *db) { return sqlite3_last_insert_rowid(db); }
EXPORT int SI8e33e5864c547f3f(sqlite3 *db, int ms) { return sqlite3_busy_timeout(db, ms); }
EXPORT int SI45d842f2d2322061(sqlite3 *db) { return sqlite3_errcode(db); }
EXPORT int SI03ee1370ff2172fd(sqlite3 *db) { return sqlite3_extended_errcode(db); }
EXPORT int SI07646c0ac405baf1(sqlite3 *db, int onoff) { return sqlite3_extended_result_codes(db, onoff); }
EXPORT const char *SIdfd4d81e1791b463(int rc) { return sqlite3_errstr(rc); }

EXPORT int SI00b5de0dbe05adc8(void) { return sqlite3_libversion_number(); }
EXPORT const char *SI32b0162a49ae8729(void) { return sqlite3_libversion(); }
EXPORT const char *SI609efcf96ea8408a(void) { return sqlite3_sourceid(); }
EXPORT const char *SI075258fe7332f5c9(void) { return "1.0.115.5"; }
EXPORT const char *SIab3ed5feb3c43f0c(void) { return "stand-in over the system libsqlite3"; }

/* sqlite3_config_none, _int and _log share this entry point. */
EXPORT int SIa069da76968b7553(int op, void *arg1, void *arg2)
{
    if (op == 0) return sqlite3_config(op);
    if (op == SQLITE_CONFIG_LOG) return sqlite3_config(op, arg1, arg2);
    return sqlite3_config(op, (int)(intptr_t)arg1);
}

EXPORT void *SIfd52d1389825aac4(sqlite3 *db, int (*cb)(void *), void *p) { return sqlite3_commit_hook(db, cb, p); }
EXPORT void *SIea4313bfab0cfe57(sqlite3 *db, void (*cb)(void *), void *p) { return sqlite3_rollback_hook(db, cb, p); }
EXPORT void *SI546abd8b90c0f48d(sqlite3 *db, void (*cb)(void *, int, const char *, const char *, sqlite3_int64), void *p) { return sqlite3_update_hook(db, cb, p); }
EXPORT intptr_t SI2c7820fd77bf7594(sqlite3 *db, int (*cb)(void *, int, const char *, const char *, const char *, const char *), void *p) { return sqlite3_set_authorizer(db, cb, p); }
EXPORT intptr_t SI3f8b1cdb4dc92eff(sqlite3 *db, unsigned mask, int (*cb)(unsigned, void *, void *, void *), void *p) { return sqlite3_trace_v2(db, mask, cb, p); }
EXPORT void SI4ceb9ee614df7639(sqlite3 *db, int (*cb)(void *, int), void *p) { sqlite3_busy_handler(db, cb, p); }
EXPORT void SI0a8f1a0337a9feb7(sqlite3 *db, int ops, int (*cb)(void *), void *p) { sqlite3_progress_handler(db, ops, cb, p); }
