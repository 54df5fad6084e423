/*
 * Stand-in for the three Windows API functions that AlleLio.DllResource calls: LoadLibrary and
 * FreeLibrary (kernel32) and LoadString (user32). It reads the string tables (RT_STRING
 * resources) of a PE file itself. test.sh builds it as user32.dll with libkernel32.so beside it,
 * so that Mono binds both DllImport names to it. Strings are handed back in UTF-8, the form Mono
 * marshals a CharSet.Auto StringBuilder in.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

#define RT_STRING 6

typedef struct
{
	uint8_t *data;
	long size;
	uint32_t sections;	/* file offset of the section table */
	uint16_t sectionCount;
	long resources;		/* file offset of the resource directory, -1 where there is none */
} Library;

static uint32_t Read16(const Library *lib, long offset)
{
	return offset >= 0 && offset + 2 <= lib->size ? lib->data[offset] | lib->data[offset + 1] << 8 : 0;
}

static uint32_t Read32(const Library *lib, long offset)
{
	return Read16(lib, offset) | Read16(lib, offset + 2) << 16;
}

/* File offset of a relative virtual address, -1 where no section holds it. */
static long RvaToOffset(const Library *lib, uint32_t rva)
{
	for (int i = 0; i < lib->sectionCount; i++)
	{
		long section = lib->sections + 40L * i;
		uint32_t address = Read32(lib, section + 12);
		uint32_t length = Read32(lib, section + 8) > Read32(lib, section + 16) ? Read32(lib, section + 8) : Read32(lib, section + 16);
		if (rva >= address && rva < address + length)
			return rva - address + Read32(lib, section + 20);
	}
	return -1;
}

/* Offset (from the resource directory's start) of the entry with the given id in a directory,
   the first entry where id is 0; 0 where there is none. */
static uint32_t FindEntry(const Library *lib, uint32_t directory, uint32_t id)
{
	long table = lib->resources + directory;
	uint32_t count = Read16(lib, table + 12) + Read16(lib, table + 14);
	for (uint32_t i = 0; i < count; i++)
	{
		uint32_t name = Read32(lib, table + 16 + 8 * i);
		if (id == 0 || (!(name & 0x80000000u) && name == id))
			return Read32(lib, table + 16 + 8 * i + 4);
	}
	return 0;
}

void *LoadLibrary(const char *path)
{
	FILE *file = fopen(path, "rb");
	if (file == NULL)
		return NULL;
	Library *lib = calloc(1, sizeof(Library));
	fseek(file, 0, SEEK_END);
	lib->size = ftell(file);
	rewind(file);
	lib->data = malloc(lib->size > 0 ? lib->size : 1);
	long got = (long)fread(lib->data, 1, lib->size, file);
	fclose(file);

	long pe = Read32(lib, 0x3C);
	if (got != lib->size || Read16(lib, 0) != 0x5A4D || Read32(lib, pe) != 0x4550)
	{
		free(lib->data);
		free(lib);
		return NULL;
	}
	long optional = pe + 24;
	long directories = optional + (Read16(lib, optional) == 0x20B ? 112 : 96);
	lib->sectionCount = Read16(lib, pe + 6);
	lib->sections = optional + Read16(lib, pe + 20);
	uint32_t resourceRva = Read32(lib, directories + 2 * 8);
	lib->resources = resourceRva == 0 ? -1 : RvaToOffset(lib, resourceRva);
	return lib;
}

int LoadString(void *instance, int id, char *buffer, int bufferLength)
{
	Library *lib = instance;
	if (lib == NULL || lib->resources < 0 || buffer == NULL || bufferLength <= 0 || id < 0)
		return 0;

	/* type RT_STRING, then the block id / 16 + 1, then its first language */
	uint32_t types = FindEntry(lib, 0, RT_STRING);
	if (!(types & 0x80000000u))
		return 0;
	uint32_t blocks = FindEntry(lib, types & 0x7FFFFFFFu, (uint32_t)id / 16 + 1);
	if (!(blocks & 0x80000000u))
		return 0;
	uint32_t entry = FindEntry(lib, blocks & 0x7FFFFFFFu, 0);
	if (entry == 0 || (entry & 0x80000000u))
		return 0;
	long dataEntry = lib->resources + entry;
	long text = RvaToOffset(lib, Read32(lib, dataEntry));
	long end = text + Read32(lib, dataEntry + 4);
	if (text < 0)
		return 0;

	/* the block holds 16 counted UTF-16 strings; skip to entry id % 16 */
	for (int i = 0; i < id % 16 && text < end; i++)
		text += 2 + 2L * Read16(lib, text);
	if (text + 2 > end)
		return 0;
	int length = Read16(lib, text);
	int written = 0, characters = 0;
	for (int i = 0; i < length && text + 4 + 2L * i <= end; i++)
	{
		static const uint32_t lead[] = { 0, 0, 0xC0, 0xE0, 0xF0 };
		uint32_t c = Read16(lib, text + 2 + 2L * i);
		if (c >= 0xD800 && c < 0xDC00 && i + 1 < length)
			c = 0x10000 + ((c - 0xD800) << 10) + (Read16(lib, text + 4 + 2L * i++) - 0xDC00);
		char bytes[4];
		int count = c < 0x80 ? 1 : c < 0x800 ? 2 : c < 0x10000 ? 3 : 4;
		for (int b = count - 1; b > 0; b--)
			bytes[b] = (char)(0x80 | (c >> 6 * (count - 1 - b) & 0x3F));
		bytes[0] = (char)(lead[count] | c >> 6 * (count - 1));
		/* cut to the buffer, keeping room for the terminating zero */
		if (written + count >= bufferLength)
			break;
		for (int b = 0; b < count; b++)
			buffer[written++] = bytes[b];
		characters += c >= 0x10000 ? 2 : 1;
	}
	buffer[written] = 0;
	return characters;
}

int FreeLibrary(void *instance)
{
	Library *lib = instance;
	if (lib == NULL)
		return 0;
	free(lib->data);
	free(lib);
	return 1;
}
