/*
 * Stand-in for the TzCrypt native library (TzCrypt.dll), which encrypts a block of memory into a file with a
 * password and decrypts it back, called by TzCryptTools through NativeMethods (P/Invoke).
 * Built at build time by gcc into libTzCrypt.so (stubs/Stubs.csproj); Mono maps the DLL name to it through
 * TORMETO.Pay.ClTools.dll.config.
 *
 * Real encryption: a key pair is derived from the password and a random salt (PBKDF2-HMAC-SHA256);
 * the data is XORed with an HMAC-SHA256 counter key stream and sealed with an HMAC-SHA256 tag over the
 * header and the cipher text, so a wrong password or a changed file fails to decrypt.
 *
 * File: "TZC1" | salt[16] | plain length (4 bytes, little endian) | cipher text | tag[32]
 * Error codes are those TzCryptTools reads; the message of the last error is kept per thread.
 */
#include <errno.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define TZCRYPT_ERROR_SUCCESS 0
#define TZCRYPT_ERROR_FAIL 1
#define TZCRYPT_ERROR_FILE_ERROR 2
#define TZCRYPT_ERROR_MEMORY_ERROR 3
#define TZCRYPT_ERROR_ENCRYPT_FAILED 4
#define TZCRYPT_ERROR_DECRYPT_FAILED 5

#define TZ_EXPORT __attribute__((visibility("default")))

#define SALT_SIZE 16
#define HEADER_SIZE (4 + SALT_SIZE + 4)
#define TAG_SIZE 32
#define KDF_ITERATIONS 10000

static const unsigned char s_Magic[4] = { 'T', 'Z', 'C', '1' };
static __thread char s_LastError[1024];

static int set_error(int code, const char *format, ...)
{
    va_list args;
    va_start(args, format);
    vsnprintf(s_LastError, sizeof(s_LastError), format, args);
    va_end(args);
    return code;
}

/* ---- SHA-256 (FIPS 180-4) ---- */

typedef struct
{
    uint32_t state[8];
    uint64_t length;
    unsigned char block[64];
    size_t used;
} sha256_ctx;

static const uint32_t s_K[64] = {
    0x428a2f98, 0x71374491, 0xb5c0fbcf, 0xe9b5dba5, 0x3956c25b, 0x59f111f1, 0x923f82a4, 0xab1c5ed5,
    0xd807aa98, 0x12835b01, 0x243185be, 0x550c7dc3, 0x72be5d74, 0x80deb1fe, 0x9bdc06a7, 0xc19bf174,
    0xe49b69c1, 0xefbe4786, 0x0fc19dc6, 0x240ca1cc, 0x2de92c6f, 0x4a7484aa, 0x5cb0a9dc, 0x76f988da,
    0x983e5152, 0xa831c66d, 0xb00327c8, 0xbf597fc7, 0xc6e00bf3, 0xd5a79147, 0x06ca6351, 0x14292967,
    0x27b70a85, 0x2e1b2138, 0x4d2c6dfc, 0x53380d13, 0x650a7354, 0x766a0abb, 0x81c2c92e, 0x92722c85,
    0xa2bfe8a1, 0xa81a664b, 0xc24b8b70, 0xc76c51a3, 0xd192e819, 0xd6990624, 0xf40e3585, 0x106aa070,
    0x19a4c116, 0x1e376c08, 0x2748774c, 0x34b0bcb5, 0x391c0cb3, 0x4ed8aa4a, 0x5b9cca4f, 0x682e6ff3,
    0x748f82ee, 0x78a5636f, 0x84c87814, 0x8cc70208, 0x90befffa, 0xa4506ceb, 0xbef9a3f7, 0xc67178f2,
};

#define ROR(x, n) (((x) >> (n)) | ((x) << (32 - (n))))

static void sha256_transform(sha256_ctx *ctx, const unsigned char *p)
{
    uint32_t w[64], a, b, c, d, e, f, g, h, t1, t2;
    int i;
    for (i = 0; i < 16; i++)
    {
        w[i] = ((uint32_t)p[i * 4] << 24) | ((uint32_t)p[i * 4 + 1] << 16) | ((uint32_t)p[i * 4 + 2] << 8) | p[i * 4 + 3];
    }
    for (i = 16; i < 64; i++)
    {
        uint32_t s0 = ROR(w[i - 15], 7) ^ ROR(w[i - 15], 18) ^ (w[i - 15] >> 3);
        uint32_t s1 = ROR(w[i - 2], 17) ^ ROR(w[i - 2], 19) ^ (w[i - 2] >> 10);
        w[i] = w[i - 16] + s0 + w[i - 7] + s1;
    }
    a = ctx->state[0]; b = ctx->state[1]; c = ctx->state[2]; d = ctx->state[3];
    e = ctx->state[4]; f = ctx->state[5]; g = ctx->state[6]; h = ctx->state[7];
    for (i = 0; i < 64; i++)
    {
        t1 = h + (ROR(e, 6) ^ ROR(e, 11) ^ ROR(e, 25)) + ((e & f) ^ (~e & g)) + s_K[i] + w[i];
        t2 = (ROR(a, 2) ^ ROR(a, 13) ^ ROR(a, 22)) + ((a & b) ^ (a & c) ^ (b & c));
        h = g; g = f; f = e; e = d + t1; d = c; c = b; b = a; a = t1 + t2;
    }
    ctx->state[0] += a; ctx->state[1] += b; ctx->state[2] += c; ctx->state[3] += d;
    ctx->state[4] += e; ctx->state[5] += f; ctx->state[6] += g; ctx->state[7] += h;
}

static void sha256_init(sha256_ctx *ctx)
{
    static const uint32_t init[8] = {
        0x6a09e667, 0xbb67ae85, 0x3c6ef372, 0xa54ff53a, 0x510e527f, 0x9b05688c, 0x1f83d9ab, 0x5be0cd19,
    };
    memcpy(ctx->state, init, sizeof(init));
    ctx->length = 0;
    ctx->used = 0;
}

static void sha256_update(sha256_ctx *ctx, const unsigned char *data, size_t size)
{
    ctx->length += size;
    while (size > 0)
    {
        size_t n = 64 - ctx->used;
        if (n > size)
        {
            n = size;
        }
        memcpy(ctx->block + ctx->used, data, n);
        ctx->used += n;
        data += n;
        size -= n;
        if (ctx->used == 64)
        {
            sha256_transform(ctx, ctx->block);
            ctx->used = 0;
        }
    }
}

static void sha256_final(sha256_ctx *ctx, unsigned char digest[32])
{
    uint64_t bits = ctx->length * 8;
    unsigned char pad = 0x80, zero = 0, len[8];
    int i;
    sha256_update(ctx, &pad, 1);
    while (ctx->used != 56)
    {
        sha256_update(ctx, &zero, 1);
    }
    for (i = 0; i < 8; i++)
    {
        len[i] = (unsigned char)(bits >> (56 - i * 8));
    }
    sha256_update(ctx, len, 8);
    for (i = 0; i < 8; i++)
    {
        digest[i * 4] = (unsigned char)(ctx->state[i] >> 24);
        digest[i * 4 + 1] = (unsigned char)(ctx->state[i] >> 16);
        digest[i * 4 + 2] = (unsigned char)(ctx->state[i] >> 8);
        digest[i * 4 + 3] = (unsigned char)ctx->state[i];
    }
}

/* ---- HMAC-SHA256 (RFC 2104) and PBKDF2 (RFC 8018) ---- */

typedef struct
{
    sha256_ctx inner;
    sha256_ctx outer;
} hmac_ctx;

static void hmac_init(hmac_ctx *ctx, const unsigned char *key, size_t keySize)
{
    unsigned char k[64], pad[64];
    int i;
    memset(k, 0, sizeof(k));
    if (keySize > 64)
    {
        sha256_ctx h;
        sha256_init(&h);
        sha256_update(&h, key, keySize);
        sha256_final(&h, k);
    }
    else
    {
        memcpy(k, key, keySize);
    }
    for (i = 0; i < 64; i++)
    {
        pad[i] = k[i] ^ 0x36;
    }
    sha256_init(&ctx->inner);
    sha256_update(&ctx->inner, pad, 64);
    for (i = 0; i < 64; i++)
    {
        pad[i] = k[i] ^ 0x5c;
    }
    sha256_init(&ctx->outer);
    sha256_update(&ctx->outer, pad, 64);
}

static void hmac_final(hmac_ctx *ctx, unsigned char mac[32])
{
    unsigned char inner[32];
    sha256_final(&ctx->inner, inner);
    sha256_update(&ctx->outer, inner, 32);
    sha256_final(&ctx->outer, mac);
}

static void hmac(const unsigned char *key, size_t keySize, const unsigned char *data, size_t size, unsigned char mac[32])
{
    hmac_ctx ctx;
    hmac_init(&ctx, key, keySize);
    sha256_update(&ctx.inner, data, size);
    hmac_final(&ctx, mac);
}

/* 64 bytes: the cipher key, then the MAC key. */
static void derive_keys(const char *password, const unsigned char salt[SALT_SIZE], unsigned char keys[64])
{
    uint32_t blockIndex;
    size_t pwSize = strlen(password);
    for (blockIndex = 1; blockIndex <= 2; blockIndex++)
    {
        unsigned char input[SALT_SIZE + 4], u[32], t[32];
        int i, j;
        memcpy(input, salt, SALT_SIZE);
        input[SALT_SIZE] = (unsigned char)(blockIndex >> 24);
        input[SALT_SIZE + 1] = (unsigned char)(blockIndex >> 16);
        input[SALT_SIZE + 2] = (unsigned char)(blockIndex >> 8);
        input[SALT_SIZE + 3] = (unsigned char)blockIndex;
        hmac((const unsigned char *)password, pwSize, input, sizeof(input), u);
        memcpy(t, u, 32);
        for (i = 1; i < KDF_ITERATIONS; i++)
        {
            hmac((const unsigned char *)password, pwSize, u, 32, u);
            for (j = 0; j < 32; j++)
            {
                t[j] ^= u[j];
            }
        }
        memcpy(keys + (blockIndex - 1) * 32, t, 32);
    }
}

/* XORs data with the key stream HMAC(key, salt | counter). */
static void apply_key_stream(const unsigned char key[32], const unsigned char salt[SALT_SIZE], unsigned char *data, size_t size)
{
    unsigned char input[SALT_SIZE + 8], stream[32];
    uint64_t counter = 0;
    size_t offset, i;
    memcpy(input, salt, SALT_SIZE);
    for (offset = 0; offset < size; offset += 32, counter++)
    {
        for (i = 0; i < 8; i++)
        {
            input[SALT_SIZE + i] = (unsigned char)(counter >> (56 - i * 8));
        }
        hmac(key, 32, input, sizeof(input), stream);
        for (i = 0; i < 32 && offset + i < size; i++)
        {
            data[offset + i] ^= stream[i];
        }
    }
}

static void compute_tag(const unsigned char macKey[32], const unsigned char *header, const unsigned char *cipher, size_t size, unsigned char tag[32])
{
    hmac_ctx ctx;
    hmac_init(&ctx, macKey, 32);
    sha256_update(&ctx.inner, header, HEADER_SIZE);
    sha256_update(&ctx.inner, cipher, size);
    hmac_final(&ctx, tag);
}

static void random_salt(unsigned char salt[SALT_SIZE])
{
    FILE *f = fopen("/dev/urandom", "rb");
    size_t got = 0, i;
    if (f != NULL)
    {
        got = fread(salt, 1, SALT_SIZE, f);
        fclose(f);
    }
    if (got != SALT_SIZE)
    {
        srand((unsigned)time(NULL) ^ (unsigned)(uintptr_t)salt);
        for (i = 0; i < SALT_SIZE; i++)
        {
            salt[i] = (unsigned char)rand();
        }
    }
}

/* ---- exported API ---- */

/* Encrypts size bytes of buffer into the file at path with the password. */
TZ_EXPORT int TzCryptEncryptMemToFile(const unsigned char *buffer, int size, const char *path, const char *password)
{
    unsigned char header[HEADER_SIZE], keys[64], tag[TAG_SIZE];
    unsigned char *cipher;
    FILE *f;
    int ok;

    if (path == NULL || password == NULL || size < 0 || (buffer == NULL && size > 0))
    {
        return set_error(TZCRYPT_ERROR_ENCRYPT_FAILED, "暗号化に失敗しました。引数が正しくありません。");
    }
    cipher = malloc(size > 0 ? (size_t)size : 1);
    if (cipher == NULL)
    {
        return set_error(TZCRYPT_ERROR_MEMORY_ERROR, "メモリが不足しています。");
    }
    memcpy(header, s_Magic, 4);
    random_salt(header + 4);
    header[4 + SALT_SIZE] = (unsigned char)size;
    header[4 + SALT_SIZE + 1] = (unsigned char)(size >> 8);
    header[4 + SALT_SIZE + 2] = (unsigned char)(size >> 16);
    header[4 + SALT_SIZE + 3] = (unsigned char)(size >> 24);
    derive_keys(password, header + 4, keys);
    if (size > 0)
    {
        memcpy(cipher, buffer, (size_t)size);
    }
    apply_key_stream(keys, header + 4, cipher, (size_t)size);
    compute_tag(keys + 32, header, cipher, (size_t)size, tag);

    f = fopen(path, "wb");
    if (f == NULL)
    {
        free(cipher);
        return set_error(TZCRYPT_ERROR_FILE_ERROR, "ファイルを作成できません。(%s: %s)", path, strerror(errno));
    }
    ok = fwrite(header, 1, HEADER_SIZE, f) == HEADER_SIZE
        && fwrite(cipher, 1, (size_t)size, f) == (size_t)size
        && fwrite(tag, 1, TAG_SIZE, f) == TAG_SIZE;
    ok = (fclose(f) == 0) && ok;
    free(cipher);
    if (!ok)
    {
        return set_error(TZCRYPT_ERROR_FILE_ERROR, "ファイルに書き込めません。(%s: %s)", path, strerror(errno));
    }
    return TZCRYPT_ERROR_SUCCESS;
}

/*
 * Decrypts the file at path into buffer. With buffer NULL, only stores in *size the length the buffer needs
 * (the password is not needed then). Otherwise *size is the buffer's length on entry and the decrypted length on return.
 */
TZ_EXPORT int TzCryptDecryptFileToMem(const char *path, unsigned char *buffer, int *size, const char *password)
{
    unsigned char header[HEADER_SIZE], keys[64], tag[TAG_SIZE], expected[TAG_SIZE];
    unsigned char *cipher;
    unsigned char diff = 0;
    uint32_t length;
    long fileSize;
    FILE *f;
    int i, ok;

    if (path == NULL || size == NULL)
    {
        return set_error(TZCRYPT_ERROR_FAIL, "引数が正しくありません。");
    }
    f = fopen(path, "rb");
    if (f == NULL)
    {
        return set_error(TZCRYPT_ERROR_FILE_ERROR, "ファイルを開けません。(%s: %s)", path, strerror(errno));
    }
    if (fread(header, 1, HEADER_SIZE, f) != HEADER_SIZE || memcmp(header, s_Magic, 4) != 0)
    {
        fclose(f);
        return set_error(TZCRYPT_ERROR_DECRYPT_FAILED, "暗号化ファイルではありません。(%s)", path);
    }
    length = header[4 + SALT_SIZE] | ((uint32_t)header[4 + SALT_SIZE + 1] << 8)
        | ((uint32_t)header[4 + SALT_SIZE + 2] << 16) | ((uint32_t)header[4 + SALT_SIZE + 3] << 24);
    fseek(f, 0, SEEK_END);
    fileSize = ftell(f);
    if (length > 0x7fffffffu || fileSize != (long)(HEADER_SIZE + length + TAG_SIZE))
    {
        fclose(f);
        return set_error(TZCRYPT_ERROR_DECRYPT_FAILED, "暗号化ファイルが壊れています。(%s)", path);
    }
    if (buffer == NULL)
    {
        fclose(f);
        *size = (int)length;
        return TZCRYPT_ERROR_SUCCESS;
    }
    if (password == NULL)
    {
        fclose(f);
        return set_error(TZCRYPT_ERROR_DECRYPT_FAILED, "復号に失敗しました。パスワードが指定されていません。");
    }
    if (*size < (int)length)
    {
        fclose(f);
        return set_error(TZCRYPT_ERROR_MEMORY_ERROR, "バッファが不足しています。(必要: %u バイト)", length);
    }
    cipher = malloc(length > 0 ? length : 1);
    if (cipher == NULL)
    {
        fclose(f);
        return set_error(TZCRYPT_ERROR_MEMORY_ERROR, "メモリが不足しています。");
    }
    fseek(f, HEADER_SIZE, SEEK_SET);
    ok = fread(cipher, 1, length, f) == length && fread(tag, 1, TAG_SIZE, f) == TAG_SIZE;
    fclose(f);
    if (!ok)
    {
        free(cipher);
        return set_error(TZCRYPT_ERROR_FILE_ERROR, "ファイルを読み込めません。(%s)", path);
    }
    derive_keys(password, header + 4, keys);
    compute_tag(keys + 32, header, cipher, length, expected);
    for (i = 0; i < TAG_SIZE; i++)
    {
        diff |= (unsigned char)(tag[i] ^ expected[i]);
    }
    if (diff != 0)
    {
        free(cipher);
        return set_error(TZCRYPT_ERROR_DECRYPT_FAILED, "復号に失敗しました。パスワードが正しくないか、ファイルが改ざんされています。");
    }
    apply_key_stream(keys, header + 4, cipher, length);
    memcpy(buffer, cipher, length);
    free(cipher);
    *size = (int)length;
    return TZCRYPT_ERROR_SUCCESS;
}

/*
 * Copies the message of the last error of this thread into message (at most size bytes, with the terminating NUL)
 * and returns the size a buffer needs for the whole message.
 */
TZ_EXPORT int TzCryptGetLastErrorMessage(char *message, int size)
{
    int needed = (int)strlen(s_LastError) + 1;
    if (message != NULL && size > 0)
    {
        int n = needed < size ? needed - 1 : size - 1;
        memcpy(message, s_LastError, (size_t)n);
        message[n] = '\0';
    }
    return needed;
}
